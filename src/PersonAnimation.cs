/*
 * Drives a person's Animator through hashed parameter ids. It sets floats for horizontal,
 * vertical, idle, impatience and earthquake values, and triggers for tap, fix, frustration,
 * interaction and cheering. The hashes are static fields computed once by the first instance's
 * Awake, so every instance shares them.
 */
using UnityEngine;

public class PersonAnimation : MonoBehaviour {

    private const float EARTHQUAKE_THRESHOLD = 1.1f;

    public Animator animator;

    static int _animationHorizontalSpeed;
    static int _animationVerticalSpeed;
    static int _animationTappedTrigger;
    static int _animationFrustratedTrigger;
    static int _animationInteractionTrigger;
    static int _animationImpatienceLevel;
    static int _animationIdleLevel;
    static int _animationCheeringTrigger;
    static int _animationEarthquakeFloat;
    static int _animationFixTrigger;
    float _frustrationAnimLenght = -1;

	static bool _hashed = false;
	void Awake() {
		// Animator.StringToHash gives the same result for the same string, so hashing once in the
		// first Awake serves every later instance.
		if (!_hashed) {
			_hashed = true;
			_animationHorizontalSpeed = Animator.StringToHash ("Speed");
			_animationVerticalSpeed = Animator.StringToHash ("Vertical");
			_animationTappedTrigger = Animator.StringToHash ("Tap");
			_animationFrustratedTrigger = Animator.StringToHash ("Frustrated");
			_animationInteractionTrigger = Animator.StringToHash ("Interact");
			_animationImpatienceLevel = Animator.StringToHash ("Impatience");
			_animationIdleLevel = Animator.StringToHash ("IdleSpeed");
			_animationCheeringTrigger = Animator.StringToHash ("Cheering");
            _animationEarthquakeFloat = Animator.StringToHash("Earthquake");
            _animationFixTrigger = Animator.StringToHash("Fix");
		}
	}

    /// <summary>
    /// Computed on the first call and cached. Falls back to 7 s when no clip name contains
    /// "Frustrated"; otherwise the length of the last matching clip plus 0.2 s is used. Example: a
    /// 3 s clip gives 3.2 s.
    /// </summary>
    public float getFrustrationAnimationLength()
    {
        if (_frustrationAnimLenght < 0)
        {
            _frustrationAnimLenght = 7f;
            var runtimeAnimatorController = animator.runtimeAnimatorController;
            for (int i = 0; i < runtimeAnimatorController.animationClips.Length; i++)
            {
                if (runtimeAnimatorController.animationClips[i].name.Contains("Frustrated"))
                {
                    // lengthening it a bit to account for MecAnim imprecision
                    _frustrationAnimLenght = runtimeAnimatorController.animationClips[i].length + 0.2f;
                }
            }
        }

        return _frustrationAnimLenght;
    }

    public float horizontalSpeed() {
		return animator.GetFloat(_animationHorizontalSpeed);
	}

	public void setHorizontalSpeed(float speed) {
		animator.SetFloat (_animationHorizontalSpeed, speed);
	}
	
	public void setVerticalSpeed(float speed) {
		animator.SetFloat (_animationVerticalSpeed, speed);
	}

    public void setIdleSpeed(float speed)
    {
        animator.SetFloat(_animationIdleLevel, speed);
    }

    public void setImpatienceLevel(float level)
    {
        animator.SetFloat(_animationImpatienceLevel, level);
    }

    public void tap() {
		animator.SetTrigger (_animationTappedTrigger);
	}

    public void fix()
    {
        animator.SetTrigger(_animationFixTrigger);
    }

    public void frustrated() {
		animator.SetTrigger (_animationFrustratedTrigger);
	}

	public void interact() {
		animator.SetTrigger (_animationInteractionTrigger);
	}

	public void cheer() {
		animator.SetTrigger (_animationCheeringTrigger);
	}

    public void triggerEarthquake()
    {
        // Sets the earthquake float to 1.1. exitEarthquake sets it back to 0, which
        // Person.isEarthquakeReactionFinished checks for.
        animator.SetFloat(_animationEarthquakeFloat, EARTHQUAKE_THRESHOLD);
    }

    public void exitEarthquake()
    {
        animator.SetFloat(_animationEarthquakeFloat, 0f);
    }

    public float getCurrentEarthquakeFloat()
    {
        return animator.GetFloat(_animationEarthquakeFloat);
    }
}
