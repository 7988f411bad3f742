/*
 * Spawns pooled floating resource icons on the world map when zombie or DNA rewards arrive. On the
 * first reward of each kind, it can run a tutorial instead of the plain float animation. Icons
 * come from a pool built in Init, which must run before either animate method. The zombie path
 * floats the icon up and returns it to the pool; the DNA path credits DNA, floats the icon and
 * hands it to the UI manager to fly toward the DNA counter. The tutorial branch disables the map,
 * shows a popup, and then shows a second popup that points a finger at the lab button.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TG_WorldMap))]
public class TG_MapResourceManager : MonoBehaviour
{
	/// <summary>
	/// Initial size handed to the icon pool in Init.
	/// </summary>
	private const int poolAmount = 10;

	[Header("Resource Icon Reference")]
	[SerializeField] private Sprite DnaIcon;
	[SerializeField] private GameObject resourceIconPrefab;
	[SerializeField] private Transform pooledResourceHolder;
	private TG_PoolManager pooledResourceIcon;

	[Header("Other")]
	private bool isShowingZombieTutorial;
	private bool isShowingDnaTutorial;

	#region init
	public void Init()
	{
		pooledResourceIcon = new TG_PoolManager(poolAmount, 20, resourceIconPrefab, pooledResourceHolder);
	}
	#endregion
	#region bonus reward methods
	/// <summary>
	/// Only displays zombies: unlike AnimateDNAResource it adds nothing to the game data, so the
	/// caller credits the zombies itself, as the radar manager does before calling.
	/// </summary>
	public void AnimateZombieResource(int totalZombieResource, TG_CharacterZombieType zombieType, TG_ContinentController continent, Vector3 pos = default(Vector3))
	{
		TG_ResourceIcon zombieIcon = pooledResourceIcon.GetObject().GetComponent<TG_ResourceIcon>();
		zombieIcon.Init(TG_Static.GetZombieByType(zombieType).headFrontNormalSprites[0], totalZombieResource, true, true);
		zombieIcon.gameObject.transform.position = pos;
		// worldPositionStays is false, so the icon keeps its local values rather than the world
		// position just assigned; the DNA path passes true to keep the city's world position.
		zombieIcon.transform.SetParent(continent.transform.parent, false);
        // Last sibling draws the icon above the parent's other children.
        zombieIcon.transform.SetAsLastSibling();
		zombieIcon.gameObject.SetActive(true);

		// The tutorial runs only when the map shows tutorials, the zombie-equip tutorial is unseen
		// and none is running; every other case floats the icon 20 units up over one second and
		// returns it to the pool.
		if (TG_GenericSingleton<TG_WorldMap>.Instance.showTutorial)
		{
			if (!TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP))
			{
				if (!isShowingZombieTutorial)
				{
					isShowingZombieTutorial = true;
					TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_ZOMBIE_EQUIP;
					string text = TG_Static.localizer.DirectLocalization("worldMapTutorial/TutorialGetZombie");
					TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.ShowHideFooter();
					TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.ChangeRealtimeMenuVisibility(false);
					TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.ShowHideBackButton(false);
					TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.ShowHideCityBackButton(false);
					StartCoroutine(AnimateResourceFocus(text, zombieIcon.gameObject));
				}
				else
				{
					zombieIcon.gameObject.transform.DOLocalMoveY(zombieIcon.transform.localPosition.y + 20f, 1f).SetEase(Ease.OutQuad).OnComplete(() => { DestroyResourceIcon(zombieIcon.gameObject); });
				}
			}
			else
			{
				zombieIcon.gameObject.transform.DOLocalMoveY(zombieIcon.transform.localPosition.y + 20f, 1f).SetEase(Ease.OutQuad).OnComplete(() => { DestroyResourceIcon(zombieIcon.gameObject); });
			}
		}
		else
		{
			zombieIcon.gameObject.transform.DOLocalMoveY(zombieIcon.transform.localPosition.y + 20f, 1f).SetEase(Ease.OutQuad).OnComplete(() => { DestroyResourceIcon(zombieIcon.gameObject); });
		}
	}

	public void AnimateDNAResource(int totalDNAResource, TG_CityController city, Vector3 pos = default(Vector3))
	{
		// DNA is credited before any animation starts, so the total is already in the game data
		// while the icon moves.
		TG_Static.gameData.AddDNA(totalDNAResource);
		TG_ResourceIcon dnaIcon = pooledResourceIcon.GetObject().GetComponent<TG_ResourceIcon>();
		dnaIcon.Init(DnaIcon, totalDNAResource, true, true);
		dnaIcon.transform.position = city.transform.position;
		dnaIcon.transform.SetParent(city.continent.transform.parent, true);
        dnaIcon.transform.SetAsLastSibling();
		dnaIcon.gameObject.SetActive(true);

		if (TG_GenericSingleton<TG_WorldMap>.Instance.showTutorial)
		{
			// In the tutorial branch, AnimateResourceFocus only floats the icon; the icon is not
			// sent to the DNA counter.
			if (!TG_Static.gameData.GetSeenTutorial(TG_Static.TutorialState.TUTORIAL_DNA) && !isShowingDnaTutorial)
			{
				isShowingDnaTutorial = true;
				TG_Static.tutorialState = TG_Static.TutorialState.TUTORIAL_DNA;
				string text = TG_Static.localizer.DirectLocalization("worldMapTutorial/TutorialGetDna");
				StartCoroutine(AnimateResourceFocus(text, dnaIcon.gameObject));
			}
			else
			{
				// Floats for 0.5 s, half the zombie icon's time, before the UI manager takes the
				// icon over.
				dnaIcon.gameObject.transform.DOLocalMoveY(dnaIcon.transform.localPosition.y + 20f, 0.5f).SetEase(Ease.OutQuad).OnComplete(() => { MoveDNAResourceToUI(dnaIcon); });
			}
		}
		else
		{
			dnaIcon.gameObject.transform.DOLocalMoveY(dnaIcon.transform.localPosition.y + 20f, 0.5f).SetEase(Ease.OutQuad).OnComplete(() => { MoveDNAResourceToUI(dnaIcon); });
		}
		// Runs on every call, tutorial or not, so the lab notification reflects the DNA just
		// added.
		TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.CheckLabNotification();
	}

	private void MoveDNAResourceToUI(TG_ResourceIcon dnaIcon)
	{
		TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.MoveDnaToDnaIcon(dnaIcon.gameObject);
	}

	/// <summary>
	/// Stops real-time progress and map input, waits for the optional float tween and then one
	/// unscaled second, and opens a popup whose close action starts the lab-button prompt.
	/// </summary>
	private IEnumerator AnimateResourceFocus(string boxContent, GameObject targetIcon = null)
	{
		TG_GenericSingleton<TG_WorldMap>.Instance.DisableAllMap();
		TG_GenericSingleton<TG_WorldMap>.Instance.realtimeRun = false;

		if(targetIcon != null)
			yield return targetIcon.gameObject.transform.DOLocalMoveY(targetIcon.transform.localPosition.y + 20f, 1f).SetEase(Ease.OutQuad).WaitForCompletion();

		yield return new WaitForSecondsRealtime(1f);
		TG_GenericSingleton<TG_PopUpManager>.Instance.ShowNormalPopUp(boxContent, () =>
		{
			StartCoroutine(PromptLabButtonPress());
		});
	}
	#endregion
	#region popup
	/// <summary>
	/// Waits for end of frame after showing the menu and footer so the lab button's position is
	/// read after they appear. It then shows the lab prompt with the popup manager's own Image
	/// turned off and places a tutorial panel under the popup.
	/// </summary>
	private IEnumerator PromptLabButtonPress()
	{
		TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.ShowHideMenu(true);
		TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.ShowHideFooter();

		yield return new WaitForEndOfFrame();

		string content = TG_Static.localizer.DirectLocalization("worldMapTutorial/TutorialOpenLab");
		TG_GenericSingleton<TG_PopUpManager>.Instance.ShowNormalPopUp(content);
		TG_GenericSingleton<TG_PopUpManager>.Instance.GetComponent<Image>().enabled = false;

		GameObject tutorialObj = Instantiate(TG_GenericSingleton<TG_WorldMap>.Instance.tutorialPanel, TG_GenericSingleton<TG_PopUpManager>.Instance.gameObject.transform);
		// First sibling puts the tutorial panel behind the popup's other children.
		tutorialObj.transform.SetAsFirstSibling();

		TG_TutorialWorldMapManager tutorialScript = tutorialObj.GetComponent<TG_TutorialWorldMapManager>();
		RectTransform targetObjectTransform = TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.labButton.gameObject.GetComponent<RectTransform>();

		// The lab button's world position becomes a screen point through the main camera, and both
		// the finger pointer and the light panel use it.
		Vector3 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, targetObjectTransform.position);
		tutorialScript.AssignPointerFinger(pos);
		tutorialScript.AssignLightPanel(targetObjectTransform.rect.size, pos);
		tutorialScript.HighlightButton(TG_GenericSingleton<TG_WorldMap>.Instance.uiManager.labButton);
	}
	#endregion
	#region pool
	private void DestroyResourceIcon(GameObject go)
	{
		// Reparenting to the holder after the return keeps pooled icons from staying under the
		// continent.
		pooledResourceIcon.ReturnObject(go);
		go.transform.SetParent(pooledResourceHolder);
	}
	#endregion
}
