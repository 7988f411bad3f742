/*
 * MonoBehaviour whose Start and Update are empty, so it holds no state and changes nothing at
 * runtime.
 */
using UnityEngine;

public class TG_ContinentPanelUI : MonoBehaviour
{
    #region Core Method(s)
    void Start()
    {

    }

    void Update()
    {

    }
    #endregion
}
