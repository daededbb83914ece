/*
 * Drives a ball that rolls with the building's tilt, can be dragged and plays audio. OnEnable
 * subscribes to BuildingTilted and sets horizontal limits from iPad or iPhone walls inset by the
 * ball radius. Each tilt event applies a torque impulse proportional to the angle, unless the ball
 * is being dragged or already sits near the wall the tilt would push it into. A drag makes the
 * body kinematic and eases the ball toward the touch x within the limits; release restores
 * physics.
 */
using Daltevio;
using UnityEngine;

public class RollingBall_StructureCU : MonoBehaviour
{
  private                  bool       _isDragging     = false;
    
  private  Rigidbody2D body;
  public   float       maxForce = 5f;
  public   float       maxTilt  = 10;
  public float panSpeed = 20f;
  public float panLerp = 10f;

  public GameObject leftWallIphone;
  public GameObject rightWallIphone;
  public GameObject leftWallIpad;
  public GameObject rightWallIpad;

  public Vector2 gyroAngleRangeApplyForceRight;
  public Vector2 gyroAngleRangeApplyForceLeft;

  public AudioSource collisionAudioSource;
  public AudioSource ballLoopAudioSource;
  public AudioClip[] collisionClips;

  public RangeCurve ballVolumeWithVelocity;

  /// <summary>
  /// Limits for the ball's center in its parent's local space, one radius (0.22) inside each wall.
  /// </summary>
  private float minLocalX;
  private float maxLocalX;
    
  /// <summary>
  /// Edge test bounds set 0.5 further in, so the ball counts as at an edge before it touches a
  /// wall.
  /// </summary>
  private float maxLocalXTestAgainst;
  private float minLocalXTestAgainst;

  private const float ballRadius = 0.22f;
  private const float offsetTestEdgePos = 0.5f;
    
  private const float minGyroAcceXToTriggerForce = 0.2f;
  private const float forceOnGyro = 2f;

  private float collisionSoundTimer;
  private const  float minVelXAudioOn = 0.3f;

  private bool canTriggerCollisionSound;
  private bool hasStartedTilt;
  
  private void OnEnable()
  {
    BuildingTiltController.BuildingTilted += HandleBuildingTiltEvent;
    
    body = GetComponent<Rigidbody2D>();

    if (TBIOSDeviceType.GetIOSType() == IOSType.iPad)
    {
      minLocalX = leftWallIpad.transform.localPosition.x + ballRadius;
      maxLocalX = rightWallIpad.transform.localPosition.x - ballRadius; 
    }
    else
    {
      minLocalX = leftWallIphone.transform.localPosition.x + ballRadius;
      maxLocalX = rightWallIphone.transform.localPosition.x - ballRadius; 
    }
    
    maxLocalXTestAgainst = maxLocalX - offsetTestEdgePos;
    minLocalXTestAgainst = minLocalX + offsetTestEdgePos;
  }

  void HandleBuildingTiltEvent(BuildingTiltController controller, float angle)
  {
    // Collision sounds stay off until the first tilt event, so impacts before any tilt are silent.
    if (!hasStartedTilt)
    {
      hasStartedTilt = true;
      canTriggerCollisionSound = true;
    }

    if (!_isDragging && shouldAddForceWithBuildingTilt(angle))
    {
      float dir = Mathf.Sign(angle);
      // Example: with maxTilt 10 and maxForce 5, a 5° tilt gives a 2.5 impulse and a 10° tilt
      // gives 5. Angles beyond maxTilt give proportionally more.
      float force = maxForce * (Mathf.Abs(angle) / maxTilt);

      body.AddTorque(dir * force, ForceMode2D.Impulse);
    }
  }

  public void FixedUpdate()
  {
    // raise volume of ball rolling audio if moving fast
    if (!_isDragging && ballLoopAudioSource != null)
    {
      // Loop volume follows horizontal speed through the curve; it is left unchanged while
      // dragging.
      float vol = ballVolumeWithVelocity.Evaluate(Mathf.Abs(body.velocity.x));
      ballLoopAudioSource.volume = vol;
    }
  }

  private void OnCollisionEnter2D(Collision2D collision)
  {
    // The isPlaying check keeps a new clip from cutting off one already playing.
    if(canTriggerCollisionSound && collisionAudioSource != null && !collisionAudioSource.isPlaying)
    {
      collisionAudioSource.clip = collisionClips.RandomlySelectValue();
      if (!collisionAudioSource.isPlaying)
      {
        collisionAudioSource.Play();
      }
    }
  }

  /// <summary>
  /// A negative angle is ignored at the right edge and a positive one at the left edge; otherwise
  /// force is allowed.
  /// </summary>
  private bool shouldAddForceWithBuildingTilt(float buildingTiltAngle)
  {
    if (buildingTiltAngle < 0f && isAtEdgeRight())
    {
      return false;
    }
    
    if (buildingTiltAngle > 0f && isAtEdgeLeft())
    {
      return false;
    }

    return true;
  }
  
  private bool isAtEdgeRight()
  {
    return transform.localPosition.x >= maxLocalXTestAgainst;
  }

  private bool isAtEdgeLeft()
  {
    return transform.localPosition.x <= minLocalXTestAgainst;
  }

  private void OnDisable()
  {
    BuildingTiltController.BuildingTilted -= HandleBuildingTiltEvent;
  }

  public void OnPanStart(TouchScript.Gestures.Simple.SimplePanGesture gesture)
  {
    _isDragging = true;
    body.isKinematic = true;
  }

  System.Collections.IEnumerator zeroVelocity()
  {
    // Over 10 physics steps the lerp factor runs 0, 0.1, … 0.9, so the first step leaves velocity
    // unchanged and later steps bleed it off progressively.
    var wait = new WaitForFixedUpdate();

    var frame       = 0;
    var totalFrames = 10;

    while (frame < totalFrames)
    {
      var t = (float) frame / totalFrames;
      body.velocity = Vector2.Lerp(body.velocity, Vector2.zero, t);
      frame++;
      yield return wait;
    }
  }
  
  public void OnPan(TouchScript.Gestures.Simple.SimplePanGesture gesture)
  {
    if (Mathf.Abs(body.velocity.x) >= 0.1f)
    {
      StartCoroutine(zeroVelocity());
    }
    
    // The touch is converted into the parent's local space so it can be compared with
    // localPosition and the local limits.
    Vector3 newTouchPos = transform.parent.worldToLocalMatrix.MultiplyPoint(gesture.WorldTransformCenter);
    
    newTouchPos.x = Mathf.Clamp(newTouchPos.x, minLocalX, maxLocalX);
    
    Vector3 xLocalPositon = new Vector3(newTouchPos.x, transform.localPosition.y, 0f);
    
    // With a 0.02 s fixed step and panSpeed 20, the factor is 0.4, so each pan event closes 40% of
    // the gap to the clamped touch x. Y is kept and z is forced to 0.
    transform.localPosition = Vector3.Lerp(transform.localPosition, xLocalPositon, Time.fixedDeltaTime * panSpeed);
  }
  
  public void OnPanComplete(TouchScript.Gestures.Simple.SimplePanGesture gesture)
  {
    _isDragging = false;
    body.isKinematic = false;
  }
}
