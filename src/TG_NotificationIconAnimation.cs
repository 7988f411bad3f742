/*
 * Makes a notification icon pulse every three seconds while it is active; the loop starts on
 * enable and stops on disable.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_NotificationIconAnimation : MonoBehaviour
{
    private Coroutine shakeCoroutine;
    private Vector3 targetScale = new Vector3(1.2f, 1.2f, 1);

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        // Resets the scale in case the icon was hidden mid-pulse, so each pulse starts from normal
        // size.
        if (this.gameObject.transform.localScale != Vector3.one)
        {
            this.gameObject.transform.localScale = Vector3.one;
        }
        this.shakeCoroutine = this.StartCoroutine(this.IdleIconAnimation());
    }

    private void OnDisable()
    {
        this.StopCoroutine(shakeCoroutine);
    }

    private IEnumerator IdleIconAnimation()
    {
        while (this.gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(3f);
            // Scales to 1.2 and back, taking 0.15 seconds each way.
            gameObject.transform.DOScale(this.targetScale, 0.15f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutQuad).WaitForCompletion();
            yield return null;
        }
    }
}
