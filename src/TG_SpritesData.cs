/// <summary>
/// Serializable wrapper that holds an array of sprites in one field.
/// </summary>
[System.Serializable]
public class TG_SpritesData {

	[UnityEngine.SerializeField]
	public UnityEngine.Sprite[] sprites;
}
