/*
 * Runs the city panel: Awake hooks up the infect button and records the info card's world
 * position, which ShowCityInfo and HideCityInfo then tween around with DOTween. ShowCityInfo
 * activates the panel, refreshes TG_CityInfoUI, fades the card in and slides it back to its start
 * from one unit to the right. HideCityInfo slides it five units to the right and deactivates it
 * when the slide ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_CityPanelUI : MonoBehaviour
{
    #region SerializeFields

    [Header("UI Reference")]
    [SerializeField]
    private GameObject cityFooterGo;
    [SerializeField]
    private GameObject cityInfoGo;
    [SerializeField]
    private TG_CityInfoUI cityInfoUI;
    [SerializeField]
    private Button InfectButton;
    [Header("Animation Setting")]
    [SerializeField] private float cityFooterHidePos;
    [SerializeField] private float cityFooterShowPos;
    [SerializeField] private float animTime;
    [SerializeField] private Ease footerAnimEffect;

    #endregion

    private Vector3 startingPos;

    #region Core Method(s)

    void Awake()
    {
        InfectButton.onClick.AddListener(_InfectCity);
        // Captured once; every later show and hide offset is measured from this world position.
        startingPos = cityInfoGo.transform.position;
    }

    private void _InfectCity()
    {
        // The button sound plays first, then the world map handles the infection.
        TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        TG_GenericSingleton<TG_WorldMap>.Instance.InfectCity();
    }

    public void ShowCityInfo()
    {
        gameObject.SetActive(true);
        cityInfoGo.SetActive(true);
        cityInfoUI.ShowCityInfo();

        ShowInfectButton();

        // Stops a running hide slide without completing it, so its OnComplete cannot deactivate
        // the card after it is shown again.
        cityInfoGo.transform.DOKill();
        cityInfoGo.GetComponent<CanvasGroup>().DOFade(1, animTime)
            .SetEase(footerAnimEffect);

        var posToShow = startingPos;
        posToShow += Vector3.right * 1;
        cityInfoGo.transform.position = posToShow;
        cityInfoGo.transform.DOMove(startingPos, animTime)
                    .SetEase(footerAnimEffect);
    }

    public void HideCityInfo()
    {
        cityInfoGo.transform.DOKill();

        var posToShow = startingPos;
        // There is no fade here; the card only slides out and is switched off when the tween
        // completes.
        posToShow += Vector3.right * 5;
        cityInfoGo.transform.DOMove(posToShow, .6f)
                    .SetEase(Ease.OutExpo).OnComplete(()=> { cityInfoGo.SetActive(false); });
    }

    public void ShowCityFooter()
    {
        cityFooterGo.SetActive(true);
    }
    public void HideCityFooter()
    {
        cityFooterGo.SetActive(false);
    }

    public void ShowInfectButton()
    {
        InfectButton.gameObject.SetActive(true);
    }

    public void HideInfectButton()
    {
        InfectButton.gameObject.SetActive(false);
    }

    #endregion
}
