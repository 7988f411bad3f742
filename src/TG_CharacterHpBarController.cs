/*
 * Briefly shows a character's health bar after a change. ShowBar sets the text, pops the scale,
 * tweens the fill and flashes the base bar, and the owner calls UpdateDefault each frame until the
 * timer hides the canvas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TG_CharacterHpBarController : MonoBehaviour
{
    public Text text;
    public Image fill;
    public Image baseBar;

    private const float timerShow = 1f;
    public float timer = 0f;
    Canvas canvas;
    bool isShown;
    private void Awake()
    {
        canvas = GetComponent<Canvas>();
        text = transform.Find("labelText").GetComponent<Text>();
        text.transform.SetParent(transform);
        text.transform.localPosition = Vector3.zero;
        text.gameObject.SetActive(false);
    }

    public void ShowBar(float currentHp, float deltaHp, float maxHp)
    {
        // Update text
        text.text = currentHp.ToString();
        // The fill tweens from (currentHp + deltaHp) / maxHp to currentHp / maxHp, so current 6,
        // delta 4 and max 10 go from 1.0 to 0.6.
        fill.fillAmount = (currentHp + deltaHp) / maxHp;
        //update timer
        if (currentHp > 0)
        {
            timer = timerShow;
        }
        else
        {
            // Health of zero or less keeps the bar for 0.3 s instead of 1 s.
            timer = timerShow * 0.3f;
        }

        // enable
        canvas.gameObject.SetActive(true);
        isShown = true;
        // Enabling Tweening
        transform.DOKill();
        // Killing old tweens first restarts the pop from size 1 on rapid hits.
        transform.localScale = Vector3.one;
        transform.DOScale(1.6f, 0.1f).SetEase(Ease.InCirc).SetLoops(2, LoopType.Yoyo);

        fill.DOKill();
        fill.DOFillAmount(currentHp / maxHp, 0.1f).SetEase(Ease.InCirc);

        baseBar.DOKill();
        if (deltaHp < 0.0f)
        {
            baseBar.color = Color.red;
        }
        else
        {
            baseBar.color = Color.green;
        }
        baseBar.DOColor(Color.white, 0.2f);
    }

    public bool IsShown { get => isShown; }

    public bool UpdateDefault(float deltaTime)
    {
        timer -= deltaTime;
        if (timer <= 0)
        {
            canvas.gameObject.SetActive(false);
            isShown = false;
            return false;
        }
        else return true;
    }
}
