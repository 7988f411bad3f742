/*
 * Declares a component whose only member is a lab UI manager reference.
 */
using UnityEngine;

public class TG_CheatManagerLab : MonoBehaviour
{
    public TG_LabUIManager labUIManager;
}
