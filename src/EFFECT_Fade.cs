/*
 * Fades every renderer under targetParent through a BasicAnimationColor on this object. SetUpFade
 * fetches or adds that component and fills it with the renderers' GameObjects. Fade runs this
 * setup when no renderers are cached, then plays toward the target color. SetTargetColor,
 * SetTargetDelay and Restore adjust or reverse the fade.
 */
using UnityEngine;
using Daltevio;
using DG.Tweening;

public class EFFECT_Fade : MonoBehaviour
{
    [Header("Parent GameObject with all visual fadeable renderers")]
    public GameObject targetParent;

    [ReadOnlyAttribute] public Renderer[] _renderers = new Renderer[]{};

    private BasicAnimationColor _fadeAnimation;

    public float duration = 1;

    public void SetUpFade()
    {
        _fadeAnimation = gameObject.GetOrAddComponent<BasicAnimationColor>();

        _renderers = targetParent.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < _renderers.Length; i++)
        {
            _fadeAnimation.fadableObjects.Add(_renderers[i].gameObject);
        }

        // The default target is transparent white, so a plain Fade fades out over duration with no
        // delay or random variation.
        _fadeAnimation.color = new Color(1, 1, 1, 0);
        _fadeAnimation.defaultDuration = duration;
        _fadeAnimation.defaultDurationVariation = 0;
        _fadeAnimation.delay = 0;
        _fadeAnimation.delayVariation = 0;
    }

    public void Awake()
    {
        _fadeAnimation = GetComponent<BasicAnimationColor>();
        // Setup also runs when renderers were cached but the animation component is missing.
        if (_renderers.Length == 0 || _fadeAnimation == null)
            SetUpFade();
    }

    public void Fade(float duration = 1)
    {
        if (_renderers.Length == 0)
            SetUpFade();

        if (_fadeAnimation != null)
        {
            _fadeAnimation.defaultDuration = duration;  
        }
        
        if(_renderers.Length > 0) _fadeAnimation.performAnimation();
    }

    public void SetTargetColor(Color targetColor)
    {
        if (_fadeAnimation != null)
        {
            _fadeAnimation.color = targetColor;
        }
    }

    public void SetTargetDelay(float delayTime)
    {
        if (_fadeAnimation != null)
        {
            _fadeAnimation.delay = delayTime;
        }
    }

    public void Restore()
    {
        _fadeAnimation.color = Color.white;
        _fadeAnimation.performAnimation();
        // Restore animates with opaque white as the target, then puts the transparent target back
        // so the next Fade fades out again.
        _fadeAnimation.color = new Color(1, 1, 1, 0); // REVERT COLOR
    }

	public void Reset ()
	{
		// Unity calls Reset when the component is added or reset in the editor, which defaults the
		// target to this object.
		targetParent = gameObject;
	}
}
