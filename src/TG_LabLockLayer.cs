/*
 * Overlay that shows the given text when activated and hides by deactivating its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_LabLockLayer : MonoBehaviour
{
    public Button button;
    [SerializeField] private Text lockText;

    public void Show(string text)
    {
        lockText.text = text;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
