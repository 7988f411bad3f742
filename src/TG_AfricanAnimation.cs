/*
 * Plays a one-shot reveal on this sprite. The two clipping values shrink from 0.5 to 0, then the
 * outline blinks, then the object glides toward targetPos and animIsFinished is raised. The three
 * stages are coroutines chained by each starting the next. They share timer, which each stage
 * resets to 0 before handing over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_AfricanAnimation : MonoBehaviour
{
    public Transform targetPos;

    _2dxFX_Outline outlineEffect;

    _2dxFX_Clipping clippingEffect;

    float timer;

    Vector3 startPos;

    public bool animIsFinished;

    // Use this for initialization
    void Start()
    {
        outlineEffect = GetComponent<_2dxFX_Outline>();
        clippingEffect = GetComponent<_2dxFX_Clipping>();
        timer = 0;
        animIsFinished = false;
        startPos = transform.position;

        outlineEffect._OutLineSpread = 0f;
        clippingEffect._ClipDown = 0.5f;
        clippingEffect._ClipUp = 0.5f;

        StartCoroutine("Clipping");
    }
    public void startAnimation()
    {
        // Stops the running stage so a restart never leaves two chains driving timer.
        StopAllCoroutines();
        timer = 0;
        animIsFinished = false;
        transform.position = startPos;
        outlineEffect.enabled = false;
        outlineEffect._OutLineSpread = 0f;
        clippingEffect._ClipDown = 0.5f;
        clippingEffect._ClipUp = 0.5f;
        StartCoroutine("Clipping");
    }

    IEnumerator Clipping()
    {
        yield return new WaitForSeconds(1.5f);
        clippingEffect.enabled = true;

        // At 2 per second both values reach 0 after 0.25 s, but the loop keeps running until timer
        // passes 0.5.
        while (timer <= 0.5f)
        {
            clippingEffect._ClipDown = Mathf.MoveTowards(clippingEffect._ClipDown, 0, 2 * Time.deltaTime);
            clippingEffect._ClipUp = Mathf.MoveTowards(clippingEffect._ClipUp, 0, 2 * Time.deltaTime);
            timer += Time.deltaTime;
            yield return null;
        }
        clippingEffect.enabled = false;
        timer = 0;

        yield return StartCoroutine("BlinkingOutline");
    }

    IEnumerator BlinkingOutline()
    {
        yield return new WaitForSeconds(0.25f);
        outlineEffect.enabled = true;

        // Each pass adds only one frame's deltaTime to timer, so at 60 fps about 12 to 13 toggles
        // happen.
        while (timer <= 0.2f)
        {
            yield return new WaitForSeconds(0.025f);
            toggleOutline();
            timer += Time.deltaTime;

            yield return null;
        }

        outlineEffect.enabled = false;

        timer = 0;

        yield return StartCoroutine("MovingImage");
    }

    IEnumerator MovingImage()
    {
        yield return new WaitForSeconds(0.25f);

        while (timer <= 0.75f)
        {
            // At 60 fps each frame closes about 11.7% of the remaining gap, so after 0.75 s the
            // object ends near, not exactly on, targetPos.
            transform.position = Vector3.Lerp(transform.position, targetPos.position, 7 * Time.deltaTime);
            timer += Time.deltaTime;

            yield return null;
        }
        timer = 0;
        animIsFinished = true;
        yield break;
    }

    void toggleOutline()
    {
        if (outlineEffect._OutLineSpread <= 0.0f)
        {
            outlineEffect._OutLineSpread = 0.01f;
        }
        else if (outlineEffect._OutLineSpread > 0)
        {
            outlineEffect._OutLineSpread = 0;
        }
    }

}
