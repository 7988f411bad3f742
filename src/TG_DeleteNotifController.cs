/*
 * Drives a yes/no confirmation panel: the no button hides it, and AddYesButton installs one action
 * for the yes button to run before hiding it. Both buttons play the button sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_DeleteNotifController : MonoBehaviour
{
    [SerializeField]
    public GameObject deletePanel;
    [SerializeField]
    Button yesButton;
    [SerializeField]
    Button noButton;

    private void Start()
    {
        noButton.onClick.AddListener(() => {
            deletePanel.SetActive(false);
            TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
        });
    }

    public void AddYesButton(System.Action function)
    {
        // Earlier listeners are cleared so only the latest action runs; a null action leaves the
        // yes button with no listener.
        yesButton.onClick.RemoveAllListeners();
        if (function != null)
        {
            yesButton.onClick.AddListener(() => {
                function();
                deletePanel.SetActive(false);
                 TG_GenericSingleton<TG_AudioManager>.Instance.PlayAudioButton();
            });
        }
    }
}
