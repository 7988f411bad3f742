/*
 * Plays a notification showing cure progress changing from one value to another. ShowNotif stores
 * the city name and starts DoAnimateNotif, which pops the panel in with the old value, waits
 * phaseDelayBefore, starts the fill and text animation, waits phaseDelayAfter and then hides.
 * HideNotif fades and shrinks the panel, deactivates the object when the scale tween ends, and has
 * the world map update for the stored city.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class TG_LabDestroyedNotif : MonoBehaviour
{
    [Header("UI Reference")]
    [SerializeField] private Image backgroundImage;
    [SerializeField] private GameObject mainPanel;
    [SerializeField] private Text progressText;
    [SerializeField] private Image imageFill;
    [SerializeField] private Text curePointText;

    [Header("Animation Setting")]
    [SerializeField] private float moveDuration;
    [SerializeField] private float phaseDelayBefore;
    [SerializeField] private float phaseDelayAfter;

    private Vector3 originPos;
    private string cityName;

    public void ShowNotif(float pointBeforeLost, float currentPoint, string newCityName)
    {
        // Restores the root to full scale before the panel animates in.
        gameObject.transform.localScale = Vector3.one;
        this.cityName = newCityName;
        StartCoroutine(DoAnimateNotif(pointBeforeLost, currentPoint));
    }

    IEnumerator DoAnimateNotif(float pointBeforeLost, float currentPoint)
    {
        InitNotif(pointBeforeLost);
        
        // AnimateCureProgress starts its own coroutine and returns at once, so phaseDelayAfter
        // counts from the start of the fill animation; a value below moveDuration starts hiding
        // while the fill is still running.
        yield return new WaitForSeconds(phaseDelayBefore);

        //anim cure progress
        AnimateCureProgress(pointBeforeLost, currentPoint);

        //tunggu progress selesai
        yield return new WaitForSeconds(phaseDelayAfter);

        //Hide notif
        HideNotif();
    }

    void InitNotif(float pointBeforeLost)
    {
        //Animasi slide up, Set alpha to 0 Lalu tambah
        Vector3 randomPos = new Vector3(0, -5f, 0);
        // Kills running tweens so a notification shown again starts from the values set here.
        backgroundImage.DOKill();
        mainPanel.transform.DOKill();
        // A duration of 0 sets the alpha at once.
        backgroundImage.DOFade(0, 0);
        // The panel starts 5 units below centre at zero scale, then moves up and scales in over
        // moveDuration.
        mainPanel.transform.localPosition = randomPos;
        mainPanel.transform.localScale = Vector3.zero;

        //Animasi slide up, Set alpha to 0.7 Lalu tambah
        backgroundImage.DOFade(.7f, moveDuration * .25f);
        mainPanel.transform.DOLocalMove(Vector3.zero, moveDuration);
        mainPanel.transform.DOScale(1, moveDuration).SetEase(Ease.OutBounce);

        //Fill before cure Point
        float startFill = pointBeforeLost / TG_Static.MAX_CURE;
        imageFill.fillAmount = startFill;
        int startFillPercentage = Mathf.FloorToInt(startFill * 100);
        progressText.text = startFillPercentage + "%";

        curePointText.text = CurePointString(pointBeforeLost);

        // Kept so HideNotif slides the panel back to the same start point.
        originPos = randomPos;
    }

    void HideNotif()
    {
        //Animasi slide down, Set alpha to 0 Lalu tambah
        backgroundImage.DOFade(0, moveDuration * .25f);
        mainPanel.transform.DOLocalMove(originPos, moveDuration);
        mainPanel.transform.DOScale(0, moveDuration).SetEase(Ease.OutBounce)
            .OnComplete(() => gameObject.SetActive(false));

        // Runs right after the hide tweens start, not when they finish.
        TG_CityController newCity = TG_WorldMap.Instance.GetCityByName(this.cityName);
        TG_WorldMap.Instance.UpdateWorldMapRotine(newCity);
    }
    
    void AnimateCureProgress(float pointBeforeLost, float currentPoint)
    {
        StartCoroutine(DoAnimateCureProgress(pointBeforeLost, currentPoint));
    }

    //cureProgress animation
    IEnumerator DoAnimateCureProgress(float pointBeforeLost, float currentPoint)
    {

        //Calculate start fill and end fill, and percentage
        float startFill = pointBeforeLost / TG_Static.MAX_CURE;
        // Percentages are floored before the lerp, so the shown percent moves between whole
        // numbers.
        float endFill = currentPoint / TG_Static.MAX_CURE;

        int startFillPercentage = Mathf.FloorToInt(startFill * 100);
        int endFillPercentage = Mathf.FloorToInt(endFill * 100);
        //Loop Lerp by frame
        float timer = 0f;
        // timer advances by deltaTime / moveDuration each frame, so the loop lasts about
        // moveDuration seconds.
        while (timer <= 1)
        {
            //Set fillAmount by calculating lerped fill
            imageFill.fillAmount = Mathf.Lerp(startFill, endFill, timer);
            float progressFloat = Mathf.Lerp(startFillPercentage, endFillPercentage, timer);
            progressText.text = string.Format("{0:0.0}", progressFloat) + "%";
            curePointText.text = "<color=#da2f2c>" + string.Format("{0:0.0}", Mathf.Lerp(pointBeforeLost, currentPoint, timer)) + "</color>" + "/" + TG_Static.MAX_CURE;

            timer += Time.deltaTime / moveDuration;
            yield return null;
        }
        // After the loop the exact end values are set, since the last frame's timer may stop short
        // of 1.
        imageFill.fillAmount = endFill;
        progressText.text = string.Format("{0:0}", endFillPercentage.ToString()) + "%";
        curePointText.text = "<color=#da2f2c>" + string.Format("{0:0}", currentPoint) + "</color>" + "/" + TG_Static.MAX_CURE;
    }

    /// <summary>
    /// Shows the points in red over MAX_CURE.
    /// </summary>
    string CurePointString(float curePoint)
    {
        string curePointText = "<color=#da2f2c>" + curePoint + "</color>" + "/" + TG_Static.MAX_CURE;
        return curePointText;
    }
}
