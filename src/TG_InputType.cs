using UnityEngine;

public enum TG_InputType{

  Mouse,
  Touch
}
