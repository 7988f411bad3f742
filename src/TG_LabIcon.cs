/*
 * Keeps one lab icon in step with research progress and the map view. InitLab disables the
 * Animator so the destruction clip waits until PlayDestroyLabAnim turns it on. That coroutine then
 * calls DeactivateLab, which greys the image and deactivates the text and animator objects. The
 * scale and alpha methods change only size and alpha, so a greyed lab stays grey until
 * ActivateLabImage sets its color back to white.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class TG_LabIcon : MonoBehaviour
{
    [HideInInspector]
    public string cityName;

    [SerializeField]
    Image labImage = null;
    [SerializeField]
    Text progressText = null;
    [SerializeField]
    Animator labAnimator = null;

    private Transform myTransform;

    
    void Awake()
    {
        // Cached once so the scale methods reuse it instead of fetching the transform again.
        myTransform = transform;
    }

    // 처음 시작할때 초기화
    public void InitLab(string cityName)
    {
        // 처음에는 애니메이션을 비활성화!
        this.cityName = cityName;
        labAnimator.enabled = false;
    }
    // 연구소의 업데이트 메세지
    public void UpdateProgressText(int currentCurePoint, int deltaCurePoint, int totalCurePoint)
    {
        // 텍스트 업데이트
        if (totalCurePoint != 0)
        {
            // When the total is zero the text is cleared and no gain floats, even if the delta is
            // positive.
            progressText.text = currentCurePoint.ToString();
            
            // delta가 0보다 클때 메세지
            if (deltaCurePoint > 0)
            {
                // 플로팅 텍스트 새로 생성 및 동작
                GameObject floatingText = Instantiate(progressText.gameObject, progressText.transform.parent);
                // The clone copies progressText, so its text and font size are overwritten here;
                // the tween below moves it up and destroys it after one second.
                floatingText.GetComponent<Text>().text = "+" + deltaCurePoint;
                floatingText.transform.localPosition = Vector3.zero;
                floatingText.GetComponent<Text>().fontSize = 16;
                floatingText.transform.DOLocalMoveY(floatingText.transform.localPosition.y + 15.0f, 1.0f)
                                        .OnComplete(() => { Destroy(floatingText); });
            }
        }
        // 0일때는 비우기
        else
        {
            progressText.text = string.Empty;
        }
    }

    public void ActivateLabImage()
    {
        labImage.enabled = true;
        progressText.enabled = true;
        labImage.color = Color.white;
        // Moves the icon last among its siblings so it draws above them.
        transform.SetAsLastSibling();
    }

    // 애니메이션이 모두 끝나면 연구소 비활성화
    public IEnumerator PlayDestroyLabAnim()
    {
        // 애니매이션 시작 후 애니메이션 길이만큼 기다린 다음 비활성화
        labAnimator.enabled = true;
        // Waits for the length of the layer 0 state that is current right after enabling, then
        // greys the lab.
        yield return new WaitForSeconds(labAnimator.GetCurrentAnimatorStateInfo(0).length);
        DeactivateLab();
    }
    // 치료제 연구 성공시 랩 이미지 변경하기!
    public void ChangeLabSprite(Sprite labSprite)
    {
        labImage.sprite = labSprite;
        // Resizes the image's rect to the new sprite's pixel size.
        labImage.SetNativeSize();
    }

    // 연구소 애니메이션 다 끝나고 나서 비활성화 시키는 함수
    public void DeactivateLab()
    {
        labImage.enabled = true;
        progressText.enabled = true;
        labAnimator.enabled = false;
        labImage.color = new Color(.2f, .2f, .2f, 1f);
        progressText.gameObject.SetActive(false);
        labAnimator.gameObject.SetActive(false);
    }

    // hide labImage
    public void HideLab()
    {
        labImage.enabled = false;
        progressText.enabled = false;
    }

    // when zoomed out
    public void ShrinkIcon(float shrinkPoint = .5f)
    {
        ResetIconColor();
        // Restores full alpha first; the default 0.5 halves the icon's size on every axis.
        myTransform.localScale = new Vector3(shrinkPoint, shrinkPoint, shrinkPoint);
    }

    public void MakeIconTransparent()
    {
        // Only alpha changes, so a grey or white tint is kept.
        labImage.color = new Color(labImage.color.r, labImage.color.g, labImage.color.b, 0.5f);
        progressText.color = new Color(progressText.color.r, progressText.color.g, progressText.color.b, 0.5f);
    }
    public void ResetIcon()
    {
        ResetIconColor();
        myTransform.localScale = Vector3.one;
    }

    private void ResetIconColor()
    {
        labImage.color = new Color(labImage.color.r, labImage.color.g, labImage.color.b, 1);
        progressText.color = new Color(progressText.color.r, progressText.color.g, progressText.color.b, 1);
    }
}
