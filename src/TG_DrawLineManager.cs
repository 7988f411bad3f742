/*
 * Builds and displays connection lines between neighbouring world-map cities. UpdateConnection
 * walks every city of every continent on the TG_WorldMap singleton, follows each neighbour and
 * appends new city pairs to cityList. UpdateShowCityList rebuilds one linePrefab instance per
 * cityList entry flagged isShow, and InitLine hands each instance its endpoints. At Start,
 * UpdateLine draws every line held in showCityList. The two list-building steps are context-menu
 * commands.
 */
using UnityEngine;
using System.Collections.Generic;

public class TG_DrawLineManager : MonoBehaviour {
	public TG_ContinentController[] continentList;
	
	[SerializeField]
	private GameObject linePrefab;
	
	[System.Serializable]
	public class LineDraw{
		/// <summary>
		/// One candidate connection. isShow and the offsets start false and zero and are edited per
		/// entry in the inspector.
		/// </summary>
		public Transform orign;
		public Transform destination;
		public bool isShow;
		public Vector2 orignOffset;
		public Vector2 destinationOffset;
	}
	
	public List<LineDraw> cityList;
	
	[SerializeField]
	public List<TG_DrawLine> showCityList;
	
	[ContextMenu("UpdateConnection")]
	public void UpdateConnection(){
		// Each run replaces continentList with the world map's current list.
		continentList = TG_GenericSingleton<TG_WorldMap>.Instance.continentList;
		for(int i = 0 ; i < continentList.Length ; i++){
			for(int j = 0 ; j < continentList[i].cities.Length ; j++){
				for(int k = 0 ; k < continentList[i].cities[j].neighbours.Length ; k++){
					LineDraw lineDraw = new LineDraw();
					lineDraw.orign = continentList[i].cities[j].transform;
					lineDraw.destination = continentList[i].cities[j].neighbours[k].transform;
					bool isExist = false;
					for(int l = 0 ; l < cityList.Count ; l++){
						// A pair counts as present in either direction, matched by Transform
						// reference. Cities A and B listing each other give one entry, and
						// re-running keeps existing entries with their isShow and offsets
						// untouched.
						if((cityList[l].orign == lineDraw.destination && cityList[l].destination == lineDraw.orign) || (cityList[l].orign == lineDraw.orign && cityList[l].destination == lineDraw.destination)){
							isExist = true;
							break;
						}
					}
					if(!isExist){
						cityList.Add(lineDraw);
					}
				}
			}
		}
	}
	
	[ContextMenu("UpdateShowCityList")]
	public void UpdateShowCityList(){
		// The old line objects must be destroyed before the list is cleared, or they would stay as
		// untracked children of this object.
		ClearShowCityListObject();
		showCityList.Clear();
		for(int i = 0 ; i < cityList.Count ; i++){
			if(cityList[i].isShow){
				GameObject lineObject = Instantiate(linePrefab);
				TG_DrawLine drawLine = lineObject.GetComponent<TG_DrawLine>();
				lineObject.transform.parent = this.gameObject.transform;
				// Each object is named after its index in cityList, so entry 7 produces an object
				// called "7", which ties a line back to its entry.
				lineObject.name = string.Empty + i;
				showCityList.Add(drawLine);
				// InitLine only stores data, so nothing is drawn until UpdateLine calls DrawLine.
				showCityList[showCityList.Count -1].InitLine(cityList[i].orign, cityList[i].destination, cityList[i].orignOffset, cityList[i].destinationOffset);
			}
		}
	}
	
	public void ClearShowCityListObject(){
		for(int i = 0 ; i < showCityList.Count ; i++){
			// DestroyImmediate also works from the context menu in edit mode, where Destroy cannot
			// be used.
			DestroyImmediate(showCityList[i].gameObject);
		}
	}
	
	public void Start(){
		UpdateLine();
	}
	
	void OnDrawGizmos(){
		Gizmos.color = Color.white;
		for(int i = 0 ; i < showCityList.Count ; i++){
			// Marks both endpoints, offsets included, with small wire spheres. Here z comes from
			// the transform, not the fixed 1 that TG_DrawLine uses.
			Vector3 origin = new Vector3(showCityList[i].orign.position.x + showCityList[i].orignOffset.x, showCityList[i].orign.position.y + showCityList[i].orignOffset.y, showCityList[i].orign.position.z);
			Vector3 destination = new Vector3(showCityList[i].destination.position.x + showCityList[i].destinationOffset.x, showCityList[i].destination.position.y + showCityList[i].destinationOffset.y, showCityList[i].destination.position.z);
			Gizmos.DrawWireSphere(origin,0.025f);
			Gizmos.DrawWireSphere(destination,0.025f);
		}
	}
	
	public void UpdateLine(){
		for(int i = 0 ; i < showCityList.Count ; i++){
			showCityList[i].DrawLine();
		}
	}
}
