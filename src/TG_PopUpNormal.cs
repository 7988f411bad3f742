/*
 * Holds editor-assigned text and image references; TG_PopUpManager writes only descriptionText.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_PopUpNormal : MonoBehaviour
{

    #region Unity Editor Property Atributes
    public Text titleBarText;

    public Image descriptionImage;

    public Text titleDescriptionText;

    public Text descriptionText;
    #endregion
}
