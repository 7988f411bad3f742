/*
 * Init resets this UI coin to unit scale and activates its GameObject.
 */
using UnityEngine;

public class TG_CoinUiController : MonoBehaviour {

	public CoinType coinType;
	
	public bool isCoinMoving;

	public void Init () 
	{
		Transform coinTrans = this.transform;
		coinTrans.localScale = Vector3.one;

		gameObject.SetActive (true);
	}
}
