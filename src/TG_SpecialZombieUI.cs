/*
 * Represents one special-zombie icon in the UI. Three state methods set the icon tint and which
 * text is visible: black with "LOCKED", gray with the available text, and white with a count. A
 * left pointer press invokes the onMouseDown callback that the owner assigns. A DOTween loop makes
 * the icon float, and the loop can be paused and resumed. EquipZombie resets the rect to a
 * centered 50 by 50 box, and GetOffset returns a shift whose signs follow the direction to a
 * destination.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(TG_BubbleEffect))]
public class TG_SpecialZombieUI : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    public Image iconImage;
    [SerializeField]
    Text zombieStatusText;
    [SerializeField]
    public Text zombieCountText;

    [HideInInspector] public TG_SO_ZombieData zombieSO;
    /// <summary>
    /// This must be assigned before any left press, because OnPointerDown calls it without checking
    /// for null.
    /// </summary>
    [HideInInspector] public OnMouseDown onMouseDown;
    public delegate void OnMouseDown();

    [Header("Animation Setting")]
    [SerializeField]
    float localMoveY = 4f;
    [SerializeField]
    float animationTime = 1f;
    [SerializeField]
    Ease effect = Ease.InOutQuad;


    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            onMouseDown();
        }
    }

    public void LockZombie()
    {
        iconImage.color = Color.black;
        zombieStatusText.gameObject.SetActive(true);
        zombieStatusText.text = "LOCKED";
        zombieCountText.gameObject.SetActive(false);
    }

    public void EnableZombie()
    {
        iconImage.color = Color.gray;
        zombieStatusText.gameObject.SetActive(true);
        zombieStatusText.text = "AVAIABLE";
        zombieCountText.gameObject.SetActive(false);
    }

    public void UnlockZombie()
    {
        iconImage.color = Color.white;
        zombieStatusText.gameObject.SetActive(false);
        zombieCountText.gameObject.SetActive(true);
    }

    public void UpdateZombieCounter(int zombieCount)
    {
        // Unique zombies show no count at all.
        if (zombieSO.isUnique)
        {
            zombieCountText.text = string.Empty;
        }
        else
        {
            zombieCountText.text = zombieCount.ToString();
        }
    }
    
    public void UpdateZombieIcon()
    {
        // Uses the first front head sprite; SetNativeSize then resizes the image to that sprite's
        // pixel size.
        iconImage.sprite = zombieSO.headFrontNormalSprites[0];
        iconImage.SetNativeSize();
    }

    public void EquipZombie()
    {
        UnlockZombie();
        RectTransform myRect = GetComponent<RectTransform>();
        // Centering the anchors and pivot and zeroing anchoredPosition places the icon in the
        // middle of its parent at a fixed 50 by 50.
        myRect.localPosition = Vector3.zero;
        myRect.localScale = Vector3.one;
        myRect.anchorMin = new Vector2(0.5f, 0.5f);
        myRect.anchorMax = new Vector2(0.5f, 0.5f);
        myRect.anchoredPosition = Vector2.zero;
        myRect.sizeDelta = new Vector2(50f, 50f);
        myRect.pivot = new Vector2(0.5f, 0.5f);
    }

    public void DOFloatingSpecialZombie()
    {
        // From() starts the icon at localMoveY and tweens it back to its current y, looping
        // forever as a yoyo. Goto(Random.value, true) jumps to a random time between 0 and 1
        // second and keeps playing, so several icons do not bob in step.
        iconImage.transform.DOLocalMoveY(localMoveY, animationTime).From().SetLoops(-1, LoopType.Yoyo).SetEase(effect).Goto(Random.value, true);
    }

    public void PauseFloatingZombie()
    {
        // DOPause and DOPlay act on every tween whose target is this transform.
        iconImage.transform.DOPause();
    }

    public void ResumeFloatingZombie()
    {
        iconImage.transform.DOPlay();
    }

    public Vector3 GetOffset(Vector3 origin, Vector3 destination)
    {
        // Only the sign of each axis matters: a quarter of the width horizontally and 0.4 of the
        // height vertically. For a 50 by 50 rect with the destination to the lower right, the
        // result is (12.5, -20, 0); an axis with zero difference gives 0.
        Vector3 dir = destination - origin;
        float x = GetComponent<RectTransform>().sizeDelta.x;
        float offsetX = 0f;
        float offsetY = 0f;
        if (dir.x == 0)
        {
            offsetX = 0f;
        }
        else
        {
            x *= 0.25f;
            offsetX = (dir.x > 0) ? x * 1 : x * -1;
        }
        float y = GetComponent<RectTransform>().sizeDelta.y;
        if (dir.y == 0)
        {
            offsetY = 0f;
        }
        else
        {
            y *= 0.4f;
            offsetY = (dir.y > 0) ? y * 1 : y * -1;
        }
        Vector3 offset = new Vector3(offsetX, offsetY);
        return offset;
    }

}
