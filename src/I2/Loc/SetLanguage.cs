/*
 * When clicked or when ApplyLanguage is called, sets the current language to _Language, but only
 * if HasLanguage accepts it.
 */
namespace I2.Loc
{
	using UnityEngine;

	[AddComponentMenu("I2/Localization/SetLanguage")]
	public class SetLanguage : MonoBehaviour
	{
		public string _Language;

		void OnClick()
		{
			ApplyLanguage();
		}

		public void ApplyLanguage()
		{
			if (LocalizationManager.HasLanguage(_Language, true, true))
			{
				LocalizationManager.CurrentLanguage = _Language;
			}
		}
	}
}
