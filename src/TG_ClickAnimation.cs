/*
 * Animates a tutorial click indicator from Start by looping two DOTween size tweens on Images
 * found on this object and its children.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_ClickAnimation : MonoBehaviour {

    [SerializeField] private GameObject tutorialClickImage;
    [Header("Click Animation Setting")]
    [SerializeField]
    private float offsetTutorialClick = 10f;
    [SerializeField]
    private float offsetTutorialClickCircle = 10f;
    [SerializeField]
    private float animationTutorialClickTime = 0.3f;
    [SerializeField]
    private Ease effect = Ease.InOutQuad;

    void Start () {
        // Any Inspector-assigned object is replaced by this GameObject.
        tutorialClickImage = this.gameObject;
        DoClickAnimation();
    }


    void Update () {
    }

    public void DoClickAnimation()
    {
        // GetComponentsInChildren needs at least two Images here. Index 1 grows by
        // offsetTutorialClick and yoyos back every 0.3 s. Index 0 grows by
        // offsetTutorialClickCircle over 0.6 s with the chosen ease and then snaps back to its
        // original size on each loop.
        RectTransform innerImageClick = tutorialClickImage.GetComponentsInChildren<Image>()[1].rectTransform;
        Vector2 sizeMidImg = innerImageClick.sizeDelta;
        innerImageClick.DOSizeDelta(new Vector2(sizeMidImg.x + offsetTutorialClick, sizeMidImg.y + offsetTutorialClick) , animationTutorialClickTime).SetLoops(-1 , LoopType.Yoyo) ;

        RectTransform outerImageClick = tutorialClickImage.GetComponentsInChildren<Image>()[0].rectTransform;
        Vector2 sizeOuterImg = outerImageClick.sizeDelta;
        outerImageClick.DOSizeDelta(new Vector2(sizeOuterImg.x + offsetTutorialClickCircle, sizeOuterImg.y + offsetTutorialClickCircle), animationTutorialClickTime * 2).SetLoops(-1, LoopType.Restart).SetEase(effect);
    }
}
