/*
 * Makes a world-space interactable icon bob endlessly: Start records its world Y and starts a yoyo
 * tween. The public methods swap the icon's content and background sprites or set their alpha
 * immediately.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_InteractableIconManager : MonoBehaviour
{
    private float startingYValue;

    [SerializeField]
    private SpriteRenderer interactableIconContent = null;
    [SerializeField]
    private SpriteRenderer interactableIconBackground = null;

    #region intialization
    private void Start()
    {
        // Recorded before the tween starts, so the bob is measured from the starting position.
        startingYValue = gameObject.transform.position.y;
        StartCoroutine(DoAnimateIcon());
    }

    private IEnumerator DoAnimateIcon()
    {
        // A loop count of -1 repeats forever; Yoyo moves the icon between its start and 0.05 units
        // higher, taking 0.5 seconds each way.
        gameObject.transform.DOMoveY(startingYValue + 0.05f,0.5f).SetLoops(-1, LoopType.Yoyo);
        yield return null;
    }

    public void ChangeBackgroundImage(Sprite backgroundSprite)
    {
        interactableIconBackground.sprite = backgroundSprite;
    }

    public void ChangeContentImage(Sprite contentSprite)
    {
        interactableIconContent.sprite = contentSprite;
    }

    public void ChangeVisibility(float alpha)
    {
        // A zero-length fade applies the alpha at once to both renderers.
        interactableIconBackground.DOFade(alpha, 0f);
        interactableIconContent.DOFade(alpha, 0f);
    }

    #endregion
}
