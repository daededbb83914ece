/*
 * Shows the intro title graphics in the current translation language and starts their animation
 * after a short hold. Awake picks the language and, through UpdateGraphic, sets the SVG assets and
 * bar colors from the dashboard's title-animation data. Start freezes the animator on the first
 * frame, waits seven frames, then lets it run and sets Started.
 */
using SVGImporter;
using System;
using System.Collections;
using UnityEngine;

public class CONTENT_TitleAnimation : MonoBehaviour
{
    public SVGRenderer Title;
    public SVGRenderer NoOfLeft;
    public SVGRenderer NoOfRight;
    public SVGRenderer Series;
    public SVGRenderer Number;

    public SpriteRenderer[] ColorTargets;

    public bool Started;
    public String Language = "en";
    
    public void Awake()
    {
        Language = TranslationManager.Instance.LanguageCode;
        UpdateGraphic();
    }

    public IEnumerator Start()
    {
        // A speed of 0 holds the clip at its start while the first frames render.
        GetComponent<Animator>().Play("Intro Title Animation", -1, 0.0f);
        GetComponent<Animator>().speed = 0.0f;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        GetComponent<Animator>().Play("Intro Title Animation");
        GetComponent<Animator>().speed = 1.0f;



        Started = true;
    }

    public void UpdateGraphic()
    {
        SVGAsset TitleAsset = TitleAnimation.GetAsset(TitleAnimation.Title, Language);
        // When the title has no asset for this language, every part switches to "en", so all parts
        // share one language.
        if (TitleAsset == null)
        {
            Language = "en";
        }

        Title.vectorGraphics = TitleAnimation.GetAsset(TitleAnimation.Title, Language);
        NoOfLeft.vectorGraphics = TitleAnimation.GetAsset(TitleAnimation.NoOfLeft, Language);
        NoOfRight.vectorGraphics = TitleAnimation.GetAsset(TitleAnimation.NoOfRight, Language);
        Series.vectorGraphics = TitleAnimation.GetAsset(TitleAnimation.Series, Language);
        // The number graphic is the same for all languages.
        Number.vectorGraphics = TitleAnimation.Number;

        // Resets the horizontal offsets so that each graphic starts centred on its parent.
        Title.transform.SetLocalPositionX(0.0f);
        Series.transform.SetLocalPositionX(0.0f);
        Number.transform.SetLocalPositionX(0.0f);

        foreach (SpriteRenderer renderer in ColorTargets)
        {
            renderer.color = TitleAnimation.BarColor;
        }
    }

    /// <summary>
    /// Read from the dashboard on every access.
    /// </summary>
    public DATA_TitleAnimation TitleAnimation
    {
        get
        {
            return DATA_Dashboard.Instance.TitleAnimation;
        }
    }
}
