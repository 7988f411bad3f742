/*
 * Activates the Africa continent, whose TG_AfricanAnimation then plays its reveal, and polls that
 * animation every frame. Once animIsFinished turns true the news panel is shown. animCount goes
 * from 0 to 1 so this happens only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TG_ResultManager : MonoBehaviour
{
    public GameObject AfricaContinent;
    public GameObject EuropeContinent;
    public GameObject AmericaContinent;
    public GameObject AsiaContinent;
    public GameObject AustraliaContinent;

    public GameObject newsPanel;

    TG_AfricanAnimation AfricaAnim;

    int animCount;

    // Use this for initialization
    void Awake()
    {
        // GetComponent works even while the continent is still inactive.
        AfricaAnim = AfricaContinent.GetComponent<TG_AfricanAnimation>();
    }

    // Use this for initialization
    void Start()
    {
        animCount = 0;
        AnimatingContinent();
    }

    void AnimatingContinent()
    {
        if (!AfricaContinent.activeInHierarchy) AfricaContinent.SetActive(true);
    }

    IEnumerator AnimatingContinent2()
    {
        yield break;
    }

    void Update()
    {
        if (AfricaAnim.animIsFinished && animCount == 0)
        {
            newsPanel.SetActive(true);
            animCount = 1;            
        }
    }
}
