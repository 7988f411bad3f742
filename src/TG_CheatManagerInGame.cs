/*
 * Declares a component type that has no fields or behaviour.
 */
using UnityEngine;

public class TG_CheatManagerInGame : MonoBehaviour
{
}
