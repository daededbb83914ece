using UnityEngine;

/// <summary>
/// This component will follow a path that is a sibling of the game object you add this to.
/// It should be an alternative to iTweenPath.
/// </summary>
[RequireComponent(typeof(iTweenRelativePathLookup))]
public class iTweenFollowPath : MonoBehaviour
{
  public string followPathName = string.Empty;
  public float duration = 2f;
  public float initialDelay;
  public bool startOnAwake;

  void Start()
  {
    if( startOnAwake )
    {
      var args = iTween.Hash( "from", 0, "to", 1, "time", initialDelay, "onupdate", (System.Action<object>)( percent => { } ), "oncomplete", "startFollowingPath" );
      iTween.ValueTo( gameObject, args );
    }
  }

  void startFollowingPath()
  {
    var path = GetComponent<iTweenRelativePathLookup>().getPathByName( followPathName );
    if( path )
    {
      var moveArgs = iTween.Hash( "path", path.points(), "time", duration, "islocal", true, "loopType", "loop", "easetype", iTween.EaseType.linear );
      iTween.MoveTo( gameObject, moveArgs );
    }
  }
}
