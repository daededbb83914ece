/*
 * Announces a sign's life through two static events: SignAppears from Awake and SignDisappears
 * from OnDestroy. removeHazard starts a one-second fade and destroys the object after 1.2 seconds,
 * so the disappearance is reported only after that delay.
 */
using System.Collections;
using UnityEngine;

public class UtilityHazardSign : MonoBehaviour
{
  public delegate void WaterHazardSignEvent();

  public static event WaterHazardSignEvent SignAppears;
  public static event WaterHazardSignEvent SignDisappears;

  [HideInInspector]
  public int utilitySectionIndex;
  public EFFECT_Fade fade;

  private void Awake()
  {
    if (SignAppears != null)
      SignAppears();
  }

  public virtual void removeHazard()
  {
    StartCoroutine(destroySelf());
  }

  /// <summary>
  /// Delays removal of signage.
  /// </summary>
  private IEnumerator destroySelf()
  {
    if (fade != null)
      fade.Fade(1f);
    yield return new WaitForSeconds(1.2f);
    Destroy(gameObject);
  }

  private void OnDestroy()
  {
    if (SignDisappears != null)
      SignDisappears();
  }
}
