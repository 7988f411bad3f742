/*
 * Stretches a two-point LineRenderer between two transforms, each shifted by its own 2D offset,
 * and sets the material's tiling, texture offset and sorting order. InitLine only stores the
 * endpoints and offsets, and the parameterless DrawLine applies them. DrawLine therefore needs
 * InitLine to have run first, or the fields to be set in the inspector.
 */
using UnityEngine;

public class TG_DrawLine : MonoBehaviour {	

	private LineRenderer lineRenderer;
	public Transform orign;
	public Transform destination;
	public Vector2 orignOffset;
	public Vector2 destinationOffset;
	
	[SerializeField]
	int sortingOrder;
	
	[SerializeField]
	float tillingMaterials = 10.0f;
	
	[SerializeField]
	float offsetMaterials = 100.0f;
	
	public void DrawLine(){
		lineRenderer = GetComponent<LineRenderer>();
		// Only the x and y of each transform plus its offset are used, and z is pinned at 1, so a
		// transform at (2, 3, 5) with offset (0.1, 0) gives (2.1, 3, 1).
		lineRenderer.SetPosition(0,new Vector3(orign.position.x + orignOffset.x,orign.position.y + orignOffset.y,1));
		lineRenderer.SetPosition(1,new Vector3(destination.position.x + destinationOffset.x,destination.position.y + destinationOffset.y,1));
		// Renderer.materials hands this renderer its own material instances, so the tiling and
		// offset changes stay off the shared material used by other lines.
		lineRenderer.materials[0].mainTextureScale = new Vector3(tillingMaterials,1,0);
		lineRenderer.materials[0].mainTextureOffset = new Vector3(offsetMaterials,0);
		lineRenderer.sortingOrder = sortingOrder;
	}
	
	public void InitLine(Transform orign, Transform destination, Vector2 orignOffset, Vector2 destinationOffset){
		this.orign = orign;
		this.destination = destination;
		this.orignOffset = orignOffset;
		this.destinationOffset = destinationOffset;
	}
	
	/// <summary>
	/// Convenience overload that stores the endpoints and then draws right away.
	/// </summary>
	public void DrawLine(Transform orign, Transform destination, Vector2 orignOffset, Vector2 destinationOffset){
		InitLine(orign, destination, orignOffset, destinationOffset);
		DrawLine();
	}
}
