/*
 * Runs a carousel of soil panels, with one shown in the middle and its neighbours parked at the
 * left and right hide points. Awake picks a random starting soil and places the three panels.
 * Start plays an opening sequence after one second, an automatic left swipe plus a sideways nudge
 * of the whole object, and only then enables gestures and shortens the move time. Each swipe
 * tweens the current panel out and a neighbour in, passes the new soil type to the tilt controller
 * and, after the opening swipe, asks it to recompute the tilt. Panning drags all panels;
 * resetPositions tweens them back to where the pan began.
 */
using System.Collections;
using DG.Tweening;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

public class CONTENT_SwipeSoil : PerformActionOnSwipe, IAudioVariable
{
  public delegate void SwipeSoilAnalyticsEvent();
  public static event SwipeSoilAnalyticsEvent SwipeSoilAnalytics;            // alert analytics when user has performed the swipe action
  
  public GameObject CurrentSoilObject
  {
    get { return SoilTypes[currentIndex].Container;}
  }
  
  [System.Serializable]
  public struct SoilType
  {
    public BuildingEnums.SoilMaterial MaterialType;
    public GameObject                 Container;
  }

  public BuildingTiltController TiltController;
  public SoilType[]             SoilTypes;
  public Transform              MiddleShowPosition;
  public Transform              LeftHidePosition;
  public Transform              RightHidePosition;

  /// <summary>
  /// Replaced by a random index in Awake before anything reads it.
  /// </summary>
  int currentIndex = 1;
  int nextIndex;
  int prevIndex;
  int typesCount;
  
  /// <summary>
  /// Stays false through the opening swipe from Start, so that swipe sets the soil type without
  /// recomputing the tilt.
  /// </summary>
  bool hasFinishedOpeningSwipeAnimation;

  /// <summary>
  /// Sized in Awake and filled in OnPanStart; resetPositions reads it back.
  /// </summary>
  Vector3[] startPositions = new Vector3[0];

  /// <summary>
  /// Cleared when a swipe starts and set again when the incoming panel's tween completes, so
  /// panning is ignored while panels move.
  /// </summary>
  bool  canScrollLeftRight = true;
  /// <summary>
  /// Set to 1 s for the slow opening swipe and then to moveDuration (0.3 s) for user swipes.
  /// </summary>
  float duration           = 1f;

  const float moveDuration     = 0.3f;

  AudioVariableInfo swipeAudio;

  public void Awake()
  {
    typesCount = SoilTypes.Length;

    // The integer Random.Range excludes its maximum, so the index is in 0..typesCount-1.
    currentIndex = UnityEngine.Random.Range(0, typesCount);

    SoilTypes[currentIndex].Container.transform.position = MiddleShowPosition.position;
    
    // Example: with 3 types and current 2, next is (2+1)%3 = 0 and prev is 1.
    nextIndex = (currentIndex + 1) % typesCount;
    SoilTypes[nextIndex].Container.transform.position = RightHidePosition.position;
    
    // Handled explicitly because C# % on -1 would give a negative index.
    if(currentIndex == 0)
      prevIndex = typesCount - 1;
    else
      prevIndex = currentIndex - 1;

    SoilTypes[prevIndex].Container.transform.position = LeftHidePosition.position;
    startPositions = new Vector3[SoilTypes.Length];
  }

  IEnumerator Start()
  {
    yield return new WaitForSeconds(1f);

    duration = 1f;

    // isFromStart suppresses the analytics event for this automatic swipe.
    ActionOnSwipe(SwipeDirection.Left, true);

    yield return new WaitForSeconds(0.4f);

    // Slides the whole object 2 units left and back over 0.5 s each way.
    var origPos = transform.position;
    var newPos  = new Vector3(origPos.x - 2f, origPos.y, origPos.z);
    transform.DOMove(newPos, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
    {
      transform.DOMove(origPos, 0.5f).SetEase(Ease.Linear);
    });

    yield return new WaitForSeconds(3f);

    // After 0.4 s plus 3 s of waiting, user gestures are accepted from here on.
    _canStartGesture = true;

    duration = moveDuration;
  }
  
  public void registerAudioVariables(AudioVariableMasterList master)
  {
    master.registerAudioVariable("Swipe New Soil", ref swipeAudio, 0f);
  }

  /// <summary>
  /// A tap counts as a left swipe, but only once gestures are enabled and the shown panel is not
  /// mid-tween.
  /// </summary>
  private void OnTap(TapGesture gesture)
  {
    var container = SoilTypes[currentIndex].Container.transform;
    if (_canStartGesture && !DOTween.IsTweening(container))
      ActionOnSwipe(SwipeDirection.Left);
  }

  public override void OnPanStart(SimplePanGesture gesture)
  {
    if (_canStartGesture)
    {
      for (int i = 0; i < SoilTypes.Length; i++)
      {
        // this get called when we start panning
        startPositions[i] = SoilTypes[i].Container.transform.position;
      }
    }
  }

  protected override void ActionOnPan(Vector3 worldDeltaPan)
  {
    if (canScrollLeftRight)
    {
      for (int i = 0; i < SoilTypes.Length; i++)
      {
        Vector3 pos = SoilTypes[i].Container.transform.position;
        float   x   = pos.x + worldDeltaPan.x;
        var     v   = new Vector3(x, pos.y, pos.z);

        // Each panel moves 60% of the pan delta per call, so dragging lags behind the finger.
        SoilTypes[i].Container.transform.position = Vector3.Lerp(pos, v, 0.6f);
      }
    }
  }

  protected override void ActionOnSwipe(SwipeDirection swipeDirection, bool isFromStart = false)
  {
    if (swipeAudio != null)
    {
      swipeAudio.pulseValue(1f);
    }
    
    nextIndex = (currentIndex + 1) % typesCount;
    
    if(currentIndex == 0)
      prevIndex = typesCount - 1;
    else
      prevIndex = currentIndex - 1;

    canScrollLeftRight = false;

    // alert analytics manager only if this is not the first ever swipe operation from the very beginning 
    if (!isFromStart && SwipeSoilAnalytics != null)
    {
      SwipeSoilAnalytics();
    }

    if (swipeDirection == SwipeDirection.Left)
    {
      SoilTypes[currentIndex].Container.transform.DOMove(LeftHidePosition.position, duration).SetEase(Ease.Linear);
      // With three soil types, the old previous panel becomes the new next one, so it is snapped
      // to the right hide point ready to slide in.
      SoilTypes[prevIndex].Container.transform.position = RightHidePosition.position;
      
      SoilTypes[nextIndex].Container.transform.DOMove(MiddleShowPosition.position, duration).SetEase(Ease.Linear)
        .OnComplete(() => { canScrollLeftRight = true; });
      
      TiltController.currentSoilType = SoilTypes[nextIndex].MaterialType;
      currentIndex = nextIndex;
    }
    else if (swipeDirection == SwipeDirection.Right)
    {
      SoilTypes[currentIndex].Container.transform.DOMove(RightHidePosition.position, duration).SetEase(Ease.Linear);
      SoilTypes[nextIndex].Container.transform.position = LeftHidePosition.position;
      
      SoilTypes[prevIndex].Container.transform.DOMove(MiddleShowPosition.position, duration).SetEase(Ease.Linear)
        .OnComplete(() =>
        {
          canScrollLeftRight = true;
        });
      TiltController.currentSoilType = SoilTypes[prevIndex].MaterialType;
      currentIndex = prevIndex;
    }

    // On the opening swipe the flag is still false, so only later swipes recompute the tilt; the
    // next block then sets the flag once.
    if(hasFinishedOpeningSwipeAnimation)
      TiltController.updateWeightShift();

    if (!hasFinishedOpeningSwipeAnimation)
    {
      hasFinishedOpeningSwipeAnimation = true;
    }
  }

  /// <summary>
  /// Uses the positions captured at the last OnPanStart, each tweened back in 0.3 s.
  /// </summary>
  protected override void resetPositions()
  {
    for (int i = 0; i < SoilTypes.Length; i++)
    {
      var p = startPositions[i];
      SoilTypes[i].Container.transform.DOMove(p, moveDuration).SetEase(Ease.Linear);
    }
  }
}
