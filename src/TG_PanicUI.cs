/*
 * Drives a panic-level meter built from bar objects. Init sizes two object pools, one of filled
 * bars and one of empty bars, and chooses between a single default panel and a stack of panels,
 * one per map state. SwitchPanicState is the entry point when the map state changes. It reads
 * panic levels from saved game data, calls ChangePanicState to return the previous bars to their
 * pools and lay out fresh ones, and slides panels in or out with DOTween. Init must run before any
 * switch, because the pools are filled there.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class TG_PanicUI : MonoBehaviour {

	[Header("UI Reference")]
	public RectTransform defPanicPanelTrans;
	public Text defNameText;
	public RectTransform defBarParentTrans;
	public PanicPanel[] panicPanels;
	public GameObject fillBarPrefab;
	public GameObject emptyBarPrefab;

	[SerializeField][Header("Animation Setting")]
	private bool useStackUI;
	[SerializeField]
	private float animTime;
	[SerializeField]
	private Ease hideEffect;
	[SerializeField]
	private Ease showEffect;
	[SerializeField]
	private float hidePositionX;
	[SerializeField]
	private float showPositionX;

	/// <summary>
	/// Overwritten in Init with the sum of the region and world maxima, which covers the world
	/// panel and one region panel shown together.
	/// </summary>
	int maxPool = 45;
	[SerializeField]
	private List<GameObject> pooledFillBar = new List<GameObject>();
	[SerializeField]
	private List<GameObject> pooledEmptyBar = new List<GameObject>();
	[SerializeField]
	private List<GameObject> activeBarList = new List<GameObject>();
	[SerializeField]
	private List<GameObject> worldActiveBarList = new List<GameObject>();
	[SerializeField]
	private List<GameObject> continentActiveBarList = new List<GameObject>();
	[SerializeField]
	private List<GameObject> cityActiveBarList = new List<GameObject>();

	/// <summary>
	/// Asks the pooler to pool maxPool copies of each bar prefab into the matching list, then
	/// activates only one layout.
	/// </summary>
	public void Init() {
		maxPool = TG_Static.GetMaxPanicLevelRegion() + TG_Static.GetMaxPanicLevelWorld();
		TG_GenericSingleton<TG_ObjectPooler>.Instance.PoolObject(fillBarPrefab, maxPool, pooledFillBar);
		TG_GenericSingleton<TG_ObjectPooler>.Instance.PoolObject(emptyBarPrefab, maxPool, pooledEmptyBar);

		// Stack mode shows all stacked panels and hides the default one; otherwise the reverse.
		if (useStackUI) {
			defPanicPanelTrans.gameObject.SetActive(false);
			for (int i = 0; i < panicPanels.Length; i++) {
				panicPanels[i].panicPanelTrans.gameObject.SetActive(true);
			}
		} else {
			defPanicPanelTrans.gameObject.SetActive(true);
			for (int i = 0; i < panicPanels.Length; i++) {
				panicPanels[i].panicPanelTrans.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Rebuilds one panel's bars across maxPanicLevel slots, where the first panicLevel slots are
	/// filled and the rest are empty. For example, panicLevel 3 and max 5 give three filled bars
	/// and then two empty ones, in that sibling order because each bar is parented in turn.
	/// panicPanel is read only in stack mode.
	/// </summary>
	private void ChangePanicState(TG_WorldMap.MapState state, int panicLevel, int maxPanicLevel, PanicPanel panicPanel = null) {
		int i;
		RectTransform radarParentTrans = new RectTransform();
		GameObject go;

		if(useStackUI) {
			if (panicPanel.panelNameText) {
			}
			radarParentTrans = panicPanel.barParentTrans;
		} else {
			if (defNameText) {
				defNameText.text = state + " PANIC LEVEL";
			}
			radarParentTrans = defBarParentTrans;
		}

		// Old bars for this state are returned before new ones are taken, so the pool can hand
		// them out again.
		if (useStackUI) {
			if (state == TG_WorldMap.MapState.WORLD) {
				ClearPanicPanel(worldActiveBarList);
			} else if (state == TG_WorldMap.MapState.CONTINENT) {
				ClearPanicPanel(continentActiveBarList);
			} else if (state == TG_WorldMap.MapState.AREA) {
				ClearPanicPanel(cityActiveBarList);
			}
		} else {
			ClearPanicPanel(activeBarList);
		}

		for (i = 0; i < maxPanicLevel; i++) {
			if (i < panicLevel) {
				go = TG_GenericSingleton<TG_ObjectPooler>.Instance.GetPooledObject(pooledFillBar);
				// ClearPanicPanel decides which pool gets an object back by its name, so the name
				// must equal the prefab's.
				go.name = fillBarPrefab.name;
				go.SetActive(true);
				// Passing false keeps the bar's local layout values under the new parent instead
				// of preserving its world position.
				go.transform.SetParent(radarParentTrans, false);
			} else {
				go = TG_GenericSingleton<TG_ObjectPooler>.Instance.GetPooledObject(pooledEmptyBar);
				go.name = emptyBarPrefab.name;
				go.SetActive(true);
				go.transform.SetParent(radarParentTrans, false);
			}

			// Each bar is recorded in its own state's list, so the next refresh clears only that
			// panel's bars.
			if (useStackUI) {
				if (state == TG_WorldMap.MapState.WORLD) {
					worldActiveBarList.Add(go);
				} else if (state == TG_WorldMap.MapState.CONTINENT) {
					continentActiveBarList.Add(go);
				} else if (state == TG_WorldMap.MapState.AREA) {
					cityActiveBarList.Add(go);
				}
			} else {
				activeBarList.Add(go);
			}
		}
	}

	/// <summary>
	/// Tweens the anchored X to showPositionX over animTime with the configured ease; false turns
	/// off snapping.
	/// </summary>
	private void ShowPanicPanel(RectTransform panelTransform) {
		panelTransform.DOAnchorPosX(showPositionX, animTime, false).SetEase(showEffect);
	}

	private void HidePanicPanel(RectTransform panelTransform) {
		panelTransform.DOAnchorPosX(hidePositionX, animTime, false).SetEase(hideEffect);
	}

	/// <summary>
	/// Returns the first panel whose panelState matches, or null when none does.
	/// </summary>
	private PanicPanel GetPanicPanelMapState(TG_WorldMap.MapState state) {
		for (int i = 0; i < panicPanels.Length; i++) {
			if (state == panicPanels[i].panelState) {
				return panicPanels[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns each bar to the pool matching its name. A bar matching neither prefab name goes to
	/// no pool but is still removed from the list by Clear.
	/// </summary>
	private void ClearPanicPanel(List<GameObject> activeList) {
		if (activeList.Count > 0) {
			for (int i = 0; i < activeList.Count; i++) {
				if (activeList[i].name == fillBarPrefab.name) {
					TG_GenericSingleton<TG_ObjectPooler>.Instance.ReturnObjectToPool(activeList[i], pooledFillBar);
				} else if (activeList[i].name == emptyBarPrefab.name) {
					TG_GenericSingleton<TG_ObjectPooler>.Instance.ReturnObjectToPool(activeList[i], pooledEmptyBar);
				}
			}

			activeList.Clear();
		}
	}

	/// <summary>
	/// In stack mode the world panel is refreshed for every state. CONTINENT and AREA also refresh
	/// the continent panel, and all three branches hide the area panel.
	/// </summary>
	public void SwitchPanicState(TG_WorldMap.MapState state) {
		if(useStackUI) {
			if (state == TG_WorldMap.MapState.WORLD) {
				ChangePanicState(TG_WorldMap.MapState.WORLD, TG_Static.gameData.worldPanicLevel, TG_Static.GetMaxPanicLevelWorld(), GetPanicPanelMapState(TG_WorldMap.MapState.WORLD));
				ShowPanicPanel(GetPanicPanelMapState(TG_WorldMap.MapState.WORLD).panicPanelTrans);
				HidePanicPanel(GetPanicPanelMapState(TG_WorldMap.MapState.CONTINENT).panicPanelTrans);
				HidePanicPanel(GetPanicPanelMapState(TG_WorldMap.MapState.AREA).panicPanelTrans);
			} else if (state == TG_WorldMap.MapState.CONTINENT) {
				ChangePanicState(TG_WorldMap.MapState.WORLD, TG_Static.gameData.worldPanicLevel, TG_Static.GetMaxPanicLevelWorld(), GetPanicPanelMapState(TG_WorldMap.MapState.WORLD));
				ShowPanicPanel(GetPanicPanelMapState(TG_WorldMap.MapState.WORLD).panicPanelTrans);
				// The continent's save entry is looked up by the current continent controller's
				// name, and a missing key throws from the dictionary indexer.
				ChangePanicState(TG_WorldMap.MapState.CONTINENT, TG_Static.gameData.continentSaveDataDictionary[TG_GenericSingleton<TG_WorldMap>.Instance.currentContinentController.name].panicLevel, TG_Static.GetMaxPanicLevelRegion(), GetPanicPanelMapState(TG_WorldMap.MapState.CONTINENT));
				ShowPanicPanel(GetPanicPanelMapState(TG_WorldMap.MapState.CONTINENT).panicPanelTrans);
				HidePanicPanel(GetPanicPanelMapState(TG_WorldMap.MapState.AREA).panicPanelTrans);
			} else if (state == TG_WorldMap.MapState.AREA) {
				ChangePanicState(TG_WorldMap.MapState.WORLD, TG_Static.gameData.worldPanicLevel, TG_Static.GetMaxPanicLevelWorld(), GetPanicPanelMapState(TG_WorldMap.MapState.WORLD));
				ShowPanicPanel(GetPanicPanelMapState(TG_WorldMap.MapState.WORLD).panicPanelTrans);
				ChangePanicState(TG_WorldMap.MapState.CONTINENT, TG_Static.gameData.continentSaveDataDictionary[TG_GenericSingleton<TG_WorldMap>.Instance.currentContinentController.name].panicLevel, TG_Static.GetMaxPanicLevelRegion(), GetPanicPanelMapState(TG_WorldMap.MapState.CONTINENT));
				ShowPanicPanel(GetPanicPanelMapState(TG_WorldMap.MapState.CONTINENT).panicPanelTrans);
				HidePanicPanel(GetPanicPanelMapState(TG_WorldMap.MapState.AREA).panicPanelTrans);
			}
		} else {
			// For states other than WORLD and CONTINENT, both values stay zero, so no bars are
			// built.
			int panicLevel = 0;
			int maxPanicLevel = 0;

			if (state == TG_WorldMap.MapState.WORLD) {
				panicLevel = TG_Static.gameData.worldPanicLevel; maxPanicLevel = TG_Static.GetMaxPanicLevelWorld();
			} else if (state == TG_WorldMap.MapState.CONTINENT) {
				panicLevel = TG_Static.gameData.continentSaveDataDictionary[TG_GenericSingleton<TG_WorldMap>.Instance.currentContinentController.name].panicLevel; maxPanicLevel = TG_Static.GetMaxPanicLevelRegion();
			}

			// The default panel slides out. After animTime the bars are rebuilt and the panel
			// slides back in, using locals captured before the delay.
			HidePanicPanel(defPanicPanelTrans);
			DOVirtual.DelayedCall(animTime, () => {
				ChangePanicState(state, panicLevel, maxPanicLevel, null);
			});
			DOVirtual.DelayedCall(animTime, () => {
				ShowPanicPanel(defPanicPanelTrans);
			});
		}
	}

	/// <summary>
	/// Inspector-editable description of one stacked panel; panelState is the key that
	/// GetPanicPanelMapState matches.
	/// </summary>
	[System.Serializable]
	public class PanicPanel {
		public TG_WorldMap.MapState panelState;
		public RectTransform panicPanelTrans;
		public Text panelNameText;
		public RectTransform barParentTrans;
	}
}
