/*
 * Empty MonoBehaviour that has no fields or methods.
 */
using UnityEngine;
using TG_CharStateMachine;

public class TG_GameStatisticProgress : MonoBehaviour 
{

}
