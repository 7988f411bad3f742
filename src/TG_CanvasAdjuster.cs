/*
 * Keeps the Canvas scaleFactor matched to the screen against a 480x320 reference layout. The scale
 * is recalculated on Awake and whenever Update sees a size that differs from the one cached by the
 * last calculation, and ExecuteInEditMode makes this happen in the editor as well. UpdateCanvas
 * routes to calcScreenScale, and calcScreenScaleOld is not called from this class.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TG_CanvasAdjuster : MonoBehaviour {

	private	int	screenWidth;
	private int screenHeight;

	void Awake () {
		UpdateCanvas ();
	}

	void Update()
	{
		if (screenWidth != Screen.width || screenHeight != Screen.height)
		{
			UpdateCanvas ();
		}
	}

	public void	UpdateCanvas()
	{
		calcScreenScale ();
	}

	public	void	calcScreenScaleOld()
	{
		screenWidth	= Screen.width;
		screenHeight = Screen.height;

		Canvas tempCanvas = GetComponent<Canvas> ();
		float	scaleFactorWidth = Screen.width / 480f;
		float	scaleFactorWidthFloor = Mathf.Floor (scaleFactorWidth);
		if (scaleFactorWidthFloor <= 0) {
			scaleFactorWidth = scaleFactorWidthFloor = 1; 
		}
		float	scaleFactorHeight = Screen.height / 320f;
		float	scaleFactorHeightFloor = Mathf.Floor (scaleFactorHeight);
		if (scaleFactorHeightFloor <= 0) {
			scaleFactorHeight = scaleFactorHeightFloor = 1; 
		}



		bool  supportingDevicesPrototypedOn = true;
		if (screenWidth == 1920 && screenHeight == 1080) {
			supportingDevicesPrototypedOn = false;
		}

		float	aspectRatio =  (float)screenWidth / (float)screenHeight ;
		if (aspectRatio >= (1.6f) && aspectRatio <= (16.0f / 9.0f) && supportingDevicesPrototypedOn != false) {
			tempCanvas.scaleFactor = (scaleFactorWidthFloor > scaleFactorHeightFloor) ? scaleFactorHeightFloor : scaleFactorWidthFloor;
		} else {
			tempCanvas.scaleFactor = (scaleFactorWidthFloor < scaleFactorHeightFloor) ? scaleFactorHeightFloor : scaleFactorWidthFloor;
		}
	} 
		
	public	void	calcScreenScale()
	{
		screenWidth	= Screen.width;
		screenHeight = Screen.height;

		Canvas tempCanvas = GetComponent<Canvas> ();
		int defaultCanvasWidth = 480;
		int defaultCanvasHeight = 320;
		float	scaleFactorWidth = (float)screenWidth / defaultCanvasWidth;
		float	scaleFactorHeight = (float)screenHeight / defaultCanvasHeight;

		// The factor is truncated to a whole number only when integer division by that number
		// gives back 480 or less, which means the width is within a few pixels of an exact
		// multiple. For example, 1920 gives 4.0 and 1920/4 = 480, so it snaps to 4. In contrast,
		// 1280 gives 2.67 and 1280/2 = 640, so it keeps 2.67.
		if (scaleFactorWidth > 1) {
			int tempWidth = screenWidth / (int)scaleFactorWidth;
			if (tempWidth <= defaultCanvasWidth) {
				scaleFactorWidth = (int)scaleFactorWidth;
			}
		}

		if (scaleFactorHeight > 1) {
			int tempHeight = screenHeight / (int)scaleFactorHeight;
			if (tempHeight <= defaultCanvasHeight) {
				scaleFactorHeight = (int)scaleFactorHeight;
			}
		}

		// The smaller factor is used so the whole reference layout fits. At 1920x1080 the width
		// factor is 4 and the height factor is 3.375 (1080/3 = 360 > 320 keeps the fraction), so
		// the result is 3.375.
		if (scaleFactorWidth > scaleFactorHeight) 
		{
			tempCanvas.scaleFactor = scaleFactorHeight;
		} 
		else 
		{
			tempCanvas.scaleFactor = scaleFactorWidth;
		}

	}
}
