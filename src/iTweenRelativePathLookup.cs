using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// this component does a lookup and build a dictionary of your child iTweenRelativePath components for easy access at runtime
/// </summary>
public class iTweenRelativePathLookup : MonoBehaviour
{
	public bool includeChildrenPaths;
  Dictionary<string, iTweenRelativePath> _pathLookup;


  void Awake()
  {
    if( _pathLookup == null )
      _pathLookup = new Dictionary<string, iTweenRelativePath>();

    recacheDictionary();
  }


  public void recacheDictionary()
  {
    _pathLookup.Clear();

    if( includeChildrenPaths )
    {
      var childPaths = GetComponentsInChildren<iTweenRelativePath>();
      foreach( var path in childPaths )
        _pathLookup[path.pathName] = path;
    }
    else
    {
      var paths = GetComponents<iTweenRelativePath>();
      foreach( var path in paths )
        _pathLookup[path.pathName] = path;
    }
  }


  public iTweenRelativePath getPathByName( string name )
  {
    iTweenRelativePath path;
    _pathLookup.TryGetValue( name, out path );
    return path;
  }

	void Update()
  {
  }
}
