/*
 * Lists input kinds; MOUSE_KEYBOARD is an alias sharing Mouse's value of zero.
 */
using UnityEngine;

public enum TG_InputType{

  Mouse,
  Touch,
  MOUSE_KEYBOARD = Mouse
}
