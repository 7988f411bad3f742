/*
 * Displays one credit entry: SetData writes a title and a person-name string into two Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_CreditNameGroup : MonoBehaviour
{
    public Text _titleText;
    public Text  _personNameText;
    
    public void SetData(string title, string personName)
    {
        _titleText.text = title;
        _personNameText.text = personName;
    }
}
