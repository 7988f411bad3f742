/*
 * Singleton that hides the system cursor and draws a UI cursor image that follows the mouse every
 * frame. In gameplay it also shows a second image describing the picked object. It disables itself
 * on touch input. Callers switch between MENU and INGAME through ChangeCursorState. In INGAME,
 * each frame checks whether the tile under the pointer is unpassable, sets the static canClick
 * flag and swaps the description image between a saved sprite and an unable-to-click sprite.
 * Tooltips appear after a one-second delay, and the tooltip object is created from a prefab the
 * first time one is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class TG_CursorManager : TG_GenericSingleton<TG_CursorManager>
{
	public	enum	CursorState
	{
		MENU,
		INGAME
	}
		

    //lastImageFill is holding the last image that given by tile or object that player happen to touch / hovering,
    //make sure to change save image into null when player is pointing to blank tile / libera / abhaya tile / etc 
    [HideInInspector] public static bool canClick = false;
    /// <summary>
    /// This holds the sprite that is restored when the pointer returns to a clickable tile. It only
    /// changes when ChangeImageDescriptionCursor is called with saveImage true.
    /// </summary>
    private static Sprite lastImageFill = null;
    /// <summary>
    /// Stores the previous frame's unpassable result so that image swaps happen on transitions
    /// only, not every frame. It starts false.
    /// </summary>
    private bool previousCheckOnTrueTile;

    private	int	screenWidth	= 0;
	private int screenHeight = 0;

	public	GameObject	cursorContainer;
	public	Image	cursorImage;
	public	Image	cursorObjectPickedImage;
	public	CursorState	cursorState;

    public GameObject toolTipPrefab;
    public GameObject toolTip;

    Coroutine toolTipCorutine;

	// Use this for initialization
	void Start () {
		if (TG_Static.inputType == TG_InputType.Touch)
		{
			// Returning before Cursor.visible is set leaves the system cursor visible, and the
			// inactive object gets no Update calls.
			gameObject.SetActive(false);
			return;
		}
		screenWidth	= Screen.width;
		screenHeight = Screen.height;

		Cursor.visible = false; // Hide the mouse cursor

		cursorContainer.GetComponentInChildren<Image>().SetNativeSize ();
		Vector2 pos = Input.mousePosition;	
		CheckInitScene (SceneManager.GetActiveScene ().name);
	}

	// Update is called once per frame
	void Update () {

        if (screenWidth != Screen.width || screenHeight != Screen.height)
        {
            // The image is re-sized to its native size whenever the screen size changes.
            cursorContainer.GetComponentInChildren<Image>().SetNativeSize();
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }

		Vector2 pos = Input.mousePosition;
		cursorContainer.transform.position = new Vector3 (pos.x, pos.y, -2);

		CheckInGameCursorUpdate ();

	}

	public	void	CheckInitScene(string sceneName)
	{
		if (sceneName == "TG_GameScene" || sceneName == "TG_GameTutorialScene") {
			cursorState = CursorState.INGAME;
			InitInGame ();
		} else {
			cursorState = CursorState.MENU;
			InitMenu ();
		}
	}

	public	void	ChangeCursorState(CursorState	state)
	{
		cursorState = state;

		if (cursorState == CursorState.INGAME)
		{
			InitInGame ();
		} 
		else 
		{
			InitMenu ();
		}
	}

	private	void	CheckInGameCursorUpdate()
	{
		if (cursorState == CursorState.INGAME) {
			UpdateInGameCursor ();
		}
	}

	private	void	InitMenu()
	{
		cursorImage.SetNativeSize ();
		cursorObjectPickedImage.sprite = null;
		cursorObjectPickedImage.gameObject.SetActive (false);
	}

	private	void	InitInGame()
	{
        // This requires TG_GameManager.Instance to exist. The virus icon becomes both the shown
        // and the saved sprite.
        lastImageFill = null;
        canClick = true;
        cursorImage.sprite = TG_GameManager.Instance.mouseCursorTexture;
		cursorImage.SetNativeSize ();
		cursorObjectPickedImage.gameObject.SetActive (true);
        ChangeImageDescriptionCursor(TG_GameManager.Instance.virusIcon , true);
	}

	public	void	UpdateInGameCursor()
	{
		if (TG_GameManager.Instance == null) {
			return;
		}

		if (TG_GameManager.Instance.mapManager != null) 
		{
			CheckPointerOnTile ();

			// This runs after CheckPointerOnTile each frame, so its visibility choice overrides
			// the one made there: the image is hidden over UI or when it has no sprite.
			if (EventSystem.current.IsPointerOverGameObject () || cursorObjectPickedImage.sprite == null) 
			{
				cursorObjectPickedImage.gameObject.SetActive (false);
			} 
			else 
			{
				cursorObjectPickedImage.gameObject.SetActive (true);
			}
		}
	}

	private	Vector2	GetPositionMuseOnTile()
	{
		Vector2	tempMousePos = Input.mousePosition;
		return	TG_MapManager.ConvertMapPosToTilePos (Camera.main.ScreenToWorldPoint (new Vector3 (tempMousePos.x, tempMousePos.y, 0.0f))); 
	}

	private	void	CheckPointerOnTile()
	{
        bool currentCheckOnTrueTile;
        // Before the READY state every tile counts as unpassable, so canClick stays false.
        if (TG_GameManager.Instance.gameState >= TG_GameState.READY)
            currentCheckOnTrueTile = TG_GameManager.Instance.mapManager.CheckIfTilePosIsUnpassable(GetPositionMuseOnTile());
        else
            currentCheckOnTrueTile = true;

        canClick = !currentCheckOnTrueTile;

        // Example: when the pointer moves from a passable tile (previous false) to an unpassable
        // one (current true) with showCancelButton set, the unable-click sprite is shown without
        // saving and the map highlighter is hidden. Moving back restores lastImageFill. Without
        // showCancelButton, only the stored state is updated.
        if (previousCheckOnTrueTile != currentCheckOnTrueTile)
        {
            if (TG_GameManager.Instance.showCancelButton)
            {
                cursorObjectPickedImage.gameObject.SetActive(true);
                if (!previousCheckOnTrueTile)
                {
                    cursorObjectPickedImage.gameObject.SetActive(true);
                    ChangeImageDescriptionCursor(TG_GameManager.Instance.unableClick, false);
                    TG_GameManager.Instance.mapManager.SetMapHiglitherVisibility(false);
                }
                else
                {   
                    ChangeImageDescriptionCursor(lastImageFill, false);
                }
            }

            previousCheckOnTrueTile = currentCheckOnTrueTile;

        }
    }

    public void ChangeImageDescriptionCursor(Sprite sprite , bool saveImage)
    {
        if (saveImage)
        {
            lastImageFill = sprite;
        }
        cursorObjectPickedImage.sprite = sprite;
        // A null sprite hides the image; otherwise the image is shown at the sprite's native size.
        if (sprite == null)
        {
            cursorObjectPickedImage.gameObject.SetActive(false);
        }
        else
        {
            cursorObjectPickedImage.gameObject.SetActive(true);
            cursorObjectPickedImage.SetNativeSize();
        }
	}

	/// <summary>
	/// The system cursor is hidden again whenever focus changes, and shown on pause.
	/// </summary>
	private	void	OnApplicationFocus(bool hasFocus)	{
		Cursor.visible = false;
	}

	private	void	OnApplicationPause(bool pauseStatus)	{
		Cursor.visible = true;
	}

    public void ShowToolTip(string label)
    {
        // Restarting the coroutine means only the latest label appears, and a hover shorter than
        // one second shows nothing.
        if (toolTipCorutine != null) StopCoroutine(toolTipCorutine);
        toolTipCorutine = StartCoroutine(ShowToolTip(1f, label));
    }

    public void HideToolTip()
    {
        if (toolTipCorutine != null) StopCoroutine(toolTipCorutine);
        if (toolTip != null)
        {
            toolTip.SetActive(false);
        }
    }

    IEnumerator ShowToolTip(float time, string label)
    {
        yield return new WaitForSeconds(time);
        
        if (toolTip == null)
        {
            // The tooltip is parented to the cursor container so it moves with the cursor. It is
            // reused for every later label.
            toolTip = Instantiate(toolTipPrefab, cursorContainer.transform);
        }
        toolTip.GetComponentInChildren<Text>().text = label;
        toolTip.SetActive(true);
    }
}
