/*
 * Loops tap-hint animations with LeanTween while the component is enabled. On enable it resets the
 * tap icon to full scale and starts two half-second scale tweens that repeat endlessly and ignore
 * Time.timeScale, so they keep playing while the game is paused. On disable it cancels both
 * tweens.
 */
using UnityEngine;

public class TutorialTap : MonoBehaviour
{
    #region VARIABLES

    [SerializeField]
    private GameObject tapIcon;

    [SerializeField]
    private GameObject tapEffectIcon;

    [SerializeField]
    private Vector2 tapEffectDesiredScale = new Vector2(0.8f, 0.8f);

    [SerializeField]
    private Vector2 tapEffectFinalScale = Vector2.one;

    #endregion

    #region UNITY_EVENT_METHODS

    private void OnEnable()
    {
        // Resets the scale because a tween cancelled on disable can leave the icon partway scaled.
        tapIcon.transform.localScale = Vector2.one;
        TapAnimation();
    }

    private void OnDisable()
    {
        LeanTween.cancel(tapEffectIcon);
        LeanTween.cancel(tapIcon);
    }

    #endregion

    #region CUSTOM_METHODS

    private void TapAnimation()
    {
        // The tap icon's target scale is fixed at 0.8 here; tapEffectDesiredScale only sets the
        // effect's starting scale.
        Vector2 _desiredScale = new Vector2(0.8f, 0.8f);
        LeanTween.scale(tapIcon, _desiredScale, 0.5f).setRepeat(-1).setIgnoreTimeScale(true);

        // The effect starts at this scale and tweens to tapEffectFinalScale on each half-second
        // cycle.
        tapEffectIcon.transform.localScale = tapEffectDesiredScale;

        _desiredScale = tapEffectFinalScale;
        LeanTween.scale(tapEffectIcon, _desiredScale, 0.5f).setRepeat(-1).setIgnoreTimeScale(true);
    }
    #endregion
}
