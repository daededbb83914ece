/*
 * Raises FadeInOutOnEnableFinished with this fader whenever a tween that the base class registers
 * completes, by attaching an OnComplete callback to each tweener before returning it.
 */
using UnityEngine;
using DG.Tweening;

public class FadeInOutOnEnable : BasicAnimationColor {
    public event FadeInOutOnEnableEvent FadeInOutOnEnableFinished;
    public delegate void FadeInOutOnEnableEvent(FadeInOutOnEnable fader);

    protected override Tweener addTweener(Tweener tween){
        base.addTweener(tween);

        tween.OnComplete( () => {
            if(FadeInOutOnEnableFinished != null)
                FadeInOutOnEnableFinished(this);
        });
        return tween;
    }
}
