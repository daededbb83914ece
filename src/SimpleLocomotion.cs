/*
 * Moves an object along its local x axis at a random speed while motion is on, with the direction
 * stored as +1 or -1. triggerMotion starts or stops the motion, picks a new speed and starts or
 * stops looping audio. If defineBoundary is set, crossing the boundary on the side of travel calls
 * actionOnOutOfRange. Becoming invisible to the cameras also calls it, and subclasses such as
 * PlaneObject override it. switchDirection flips the direction and turns rotationContainer 180
 * degrees, while setToStartDirection restores both to their start values.
 */
using UnityEngine;

public class SimpleLocomotion : MonoBehaviour
{
	[Range(0,10)]
	public float minSpeed;
	[Range(0,10)]
	public float maxSpeed = 10f;

	public enum RestartStyle{TurnAround, ResetToSpawnPos};
	public RestartStyle restartStyle;
	[HideUnlessAttributeEnum("restartStyle","ResetToSpawnPos")]
	public float xSpawn;
	[HideUnlessAttributeEnum("restartStyle","ResetToSpawnPos")]
	public float xThresholdRespawn = -10f;
	[HideUnlessAttributeEnum("restartStyle","TurnAround")]
	public bool useScreenAsBoundary;
	[HideUnlessAttributeEnum("restartStyle","TurnAround")]
	public bool defineBoundary;
	[HideUnlessAttribute("defineBoundary",false)]
	public Vector2 xAxisBoundaryMinMax;
	[HideUnlessAttributeEnum("restartStyle","TurnAround")]
	public bool updateScaleXBasedOnDirection = true;
	[HideUnlessAttribute("updateScaleXBasedOnDirection",false)]
	public bool positionDirectionIsNegativeScale = true;
	private bool go = false;
    public GameObject rotationContainer;
    [Header("This is either 0 or 180")]
    public float rotationAtStartDirection;
	private float _speed;

	/// <summary>
	/// Copied into direction at Start and by setToStartDirection; -1 moves along negative local x.
	/// </summary>
	public int startDireciton = -1;
	private int direction = -1;
	
	public bool hasLoopingAudio;

	private AudioSource audioSource;

    public bool isInMotion
    {
        get {
            return go;
        }
    }

    public int currentDirection
    {
        get
        {
            return direction;
        }
    }

    /// <summary>
    /// Write-only; the speed is read only inside Update through _speed.
    /// </summary>
    public float speed
    {
        set
        {
            _speed = value;
        }
    }

	public void setDirection(int _direction)
	{
		direction = _direction;
	}

	protected virtual void actionOnOutOfRange()
	{
	}

	public void triggerMotion(bool toGo)
	{
		go = toGo;

		if(go)
		{
			// Each start picks a new speed, for example a value between 2 and 10 when minSpeed is
			// 2.
			speed = Random.Range(minSpeed, maxSpeed);

			if(hasLoopingAudio && audioSource != null && audioSource.isPlaying == false)
			{
				audioSource.Play();
			}
		} else if (hasLoopingAudio && audioSource != null && audioSource.isPlaying)
		{
			audioSource.Stop();
		}
	}

    public void toggleMotion()
    {
        // Flips the motion flag without picking a speed or touching the audio, so it resumes at
        // the last speed (0 if motion was never triggered).
        go = !go;
    }

    protected virtual void switchDirection()
    {
        // The rotation is relative, so two switches bring rotationContainer back to where it
        // started.
        direction *= -1;

        if(rotationContainer != null)
            rotationContainer.transform.Rotate(new Vector3(0,180f,0));
    }

    public void randomizeDirection()
    {
        direction = Random.value > 0.5f ? 1 : -1;

        // Rotates only for +1, and relative to the current rotation.
        if (direction == 1)
            rotationContainer.transform.Rotate(new Vector3(0, 180f, 0)); 
    }

    protected void setToStartDirection()
    {
        direction = startDireciton;
        // Sets an absolute rotation, unlike switchDirection's relative Rotate, which cancels any
        // earlier flips.
        rotationContainer.transform.localRotation = Quaternion.Euler(new Vector3(0,rotationAtStartDirection,0));
    }

	public virtual void Awake()
	{
		if(hasLoopingAudio)
		{
			// Without hasLoopingAudio, audioSource stays null and triggerMotion skips all audio.
			audioSource = gameObject.GetOrAddComponent<AudioSource>();
			audioSource.loop = true;
			audioSource.playOnAwake = false;
		}
	}

	public virtual void Start()
	{
		direction = startDireciton;
	}

	public virtual void Update () 
	{
		if(updateScaleXBasedOnDirection)
		{
			var scale = transform.localScale;
			transform.localScale = new Vector3(scale.x, scale.y, scale.z);
		}
		
		if(go)
		{
			// Translate works in local space: direction -1, speed 4 and a 0.02-second frame move
			// the object by -0.08.
			transform.Translate(new Vector3(direction * _speed * Time.deltaTime, 0, 0));
			
			if(defineBoundary) {
				
				// Only the bound on the side of travel is checked. After a handler flips the
				// direction, the next frame tests the other bound, so the same side does not fire
				// again.
				if(direction == -1)
				{
					if(transform.position.x < xAxisBoundaryMinMax.x)
					{
						actionOnOutOfRange();
					}
				} else if (direction == 1) {
					if(transform.position.x > xAxisBoundaryMinMax.y)
					{
						actionOnOutOfRange();							
					}
				}
			}
		}
	}
	
	public void OnBecameInvisible()
	{
		// Fires whatever the motion state or restartStyle; Unity sends this only to objects that
		// have a renderer.
		actionOnOutOfRange();
	}
}
