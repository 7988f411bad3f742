/*
 * Fades a CanvasGroup in or out over transitionTime seconds. The in transition activates the
 * object before fading, and the out transition deactivates it afterwards. Callers yield on the
 * returned coroutines to wait for the fade.
 */
using System.Collections;
using UnityEngine;

public class TG_TransitionController : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private float transitionTime = 0.5f;

    public IEnumerator StartTransitionIn()
    {
        gameObject.SetActive(true);
        yield return Fade(0f, 1f);
    }

    public IEnumerator StartTransitionOut()
    {
        yield return Fade(1f, 0f);
        gameObject.SetActive(false);
    }

    private IEnumerator Fade(float from, float to)
    {
        float elapsed = 0f;
        while (elapsed < transitionTime)
        {
            // Unscaled time lets the fade run even while the game is paused with a time scale of
            // 0.
            elapsed += Time.unscaledDeltaTime;
            canvasGroup.alpha = Mathf.Lerp(from, to, elapsed / transitionTime);
            yield return null;
        }
        // Sets the final alpha exactly, which also covers a transitionTime of 0 or less, where the
        // loop never runs.
        canvasGroup.alpha = to;
    }
}
