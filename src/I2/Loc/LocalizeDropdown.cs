/*
 * Rebuilds a Dropdown's option list from translated terms on start, on each enable and whenever
 * the language changes. Start subscribes to the localization event and OnDestroy unsubscribes.
 * OnLocalize skips the work while the component or object is inactive, or before any language is
 * set.
 */
namespace I2.Loc
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;

	[AddComponentMenu("I2/Localization/Localize Dropdown")]
	public class LocalizeDropdown : MonoBehaviour 
	{
		public List<string> _Terms = new List<string>();
		
		public LocalizeDropdown()
		{
		}

		public void Start ()
		{
			LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();

        }

		public void OnDestroy()
		{
			LocalizationManager.OnLocalizeEvent -= OnLocalize;
		}

		void OnEnable()
		{
			OnLocalize();
		}
		
		public void OnLocalize ()
		{
			if (!enabled || gameObject==null || !gameObject.activeInHierarchy)
				return;
				
			if (string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
				return;

			UpdateLocalization();
		}


        public void UpdateLocalization ()
        {
            var drp = GetComponent<Dropdown>();
            if (drp == null)
                return;

            // The options are cleared first so that each pass replaces the list instead of
            // appending to it. RefreshShownValue then redraws the caption for the kept selection
            // index.
            drp.options.Clear();
            foreach (var item in _Terms)
            {
                string trans = LocalizationManager.GetTermTranslation(item);
                drp.options.Add(new Dropdown.OptionData(trans));
            }
            drp.RefreshShownValue();
        }
		
	}
}
