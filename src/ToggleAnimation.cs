/*
 * Enables or disables the animator to match AnimationEnabled each time it activates.
 */
using UnityEngine;

public class ToggleAnimation : MonoBehaviour {
  public Animator animation;
  public bool AnimationEnabled;

  void OnEnable(){
    animation.enabled = AnimationEnabled;
  }
}
