/*
 * Slides a gradient strip along a line over and over. Init reads the widths of the line and the
 * gradient, then MoveGradient places the gradient just past the right end and tweens it to just
 * past the left end, calling itself again when the tween completes. Disabling the object kills the
 * current tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TG_ZombieLine : MonoBehaviour
{
    [SerializeField]
    RectTransform lineRect;
    
    float lineWidth;
    [SerializeField]
    RectTransform lineGradientRect;
    
    float lineGradientWidth;
    [SerializeField]
    float moveSpeed;

    Tweener currentTween;

    public void Init()
    {
        lineWidth = lineRect.sizeDelta.x;

        lineGradientWidth = lineGradientRect.sizeDelta.x;

        MoveGradient();
    }

    void MoveGradient()
    {
        float right = lineGradientWidth*0.5f + lineWidth;
        float left = lineGradientWidth * -0.5f;
        lineGradientRect.localPosition = new Vector3(right, lineGradientRect.localPosition.y, lineGradientRect.localPosition.z);
        float time = right / moveSpeed;
        currentTween = lineGradientRect.DOLocalMoveX(left, time).OnComplete(MoveGradient);
        currentTween.Restart();
    }

    private void OnDisable()
    {
        currentTween.Kill();
    }
}
