/*
 * Handles player panning and zooming of the main orthographic camera during gameplay. Init must
 * run first to cache the camera and its starting size. UpdateCamera applies zoom and then drag
 * panning, keeps the camera inside the bounds of the game manager's map, and reports each move and
 * zoom to TG_GameManager. mouseIsDragged tells other code whether the current press has become a
 * drag rather than a tap.
 */
using UnityEngine;
using DG.Tweening;

public class TG_GameplayCamera : MonoBehaviour
{
    public const float minCameraSize = 1;
    public const float maxCameraSize = 10;

    /// <summary>
    /// Target orthographic size that the zoom tween heads toward, kept within minCameraSize and
    /// maxCameraSize.
    /// </summary>
    [SerializeField] float cameraSize;
    float cameraDeltaSize;
    [SerializeField] float mouseSensivity;

    public bool mouseIsDragged;

    Camera cam;

    private Vector3 currentMousePos;
    private Vector3 delta;
    private Vector3 deltaSum;
    private float timerHold;

    public void Init()
    {
        cam = Camera.main;

        cameraSize = cam.orthographicSize;
        cameraDeltaSize = 0;
    }

    public void SetCameraSize(float orthographicSize)
    {
        cam.orthographicSize = cameraSize = orthographicSize;
    }

    public void UpdateCamera()
    {
        CameraZoom();

        // Mouse input pans with any button held; touch input pans only with more than one finger
        // down, reading the position through Unity's touch-to-mouse emulation.
        if ((TG_Static.inputType == TG_InputType.Mouse && (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))) || (TG_Static.inputType == TG_InputType.Touch && Input.touchCount > 1 && (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))))
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
            {
                // On the press frame only the start point is recorded, and panning starts on later
                // frames. The hold timer runs only for the left button.
                currentMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                deltaSum = Vector3.zero;
                if (Input.GetMouseButtonDown(0))
                    timerHold = 0;
            }
            else
            {
                if (Input.GetMouseButton(0))
                    timerHold += Time.unscaledDeltaTime;
                    
                // calculate drag movement
                delta = Camera.main.ScreenToWorldPoint(Input.mousePosition) - currentMousePos;
                // deltaSum accumulates the total drag distance for the drag threshold below; the
                // camera is then moved opposite to the delta so the grabbed world point stays
                // under the pointer.
                deltaSum += delta;

                // translasi
                Camera.main.transform.Translate(-delta);

                // range view
                var minX = TG_Static.TILE_SIZE_X - TG_Static.TILE_HALFSIZE;
                // The camera centre is clamped to tile bounds: with tile size 1, half size 0.5 and
                // a map 20 tiles wide, x stays between 0.5 and 19.5. z is forced to -10 on each
                // clamp.
                var maxX = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapWidth * TG_Static.TILE_SIZE_X - TG_Static.TILE_HALFSIZE;
                var minY = TG_Static.TILE_SIZE_Y - TG_Static.TILE_HALFSIZE;
                var maxY = TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapHeight * TG_Static.TILE_SIZE_Y - TG_Static.TILE_HALFSIZE;

                if (Camera.main.transform.position.x <= minX)
                {
                    Camera.main.transform.position = new Vector3(minX, Camera.main.transform.position.y, -10);
                }
                else if (Camera.main.transform.position.x >= maxX)
                {
                    Camera.main.transform.position = new Vector3(maxX, Camera.main.transform.position.y, -10);
                }
                if (Camera.main.transform.position.y <= minY)
                {
                    Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, minY, -10);
                }
                else if (Camera.main.transform.position.y >= maxY)
                {
                    Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, maxY, -10);
                }

                TG_GenericSingleton<TG_GameManager>.Instance.CameraMove(delta.magnitude);

                // Re-read after the move because the camera has shifted, so the next frame's delta
                // is measured from the new view.
                currentMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // A press counts as a drag after 0.2 s of left-button hold or 0.2 world units of
                // total movement.
                if (timerHold > 0.2f || deltaSum.magnitude > 0.2f)
                    mouseIsDragged = true;
            }
        }

        // The flag clears on left-button release or when all touches end.
        if (Input.GetMouseButtonUp(0) || (TG_Static.inputType == TG_InputType.Touch && Input.touchCount <= 0))
        {
            mouseIsDragged = false;
        }
    }

    void CameraZoom()
    {
        if (TG_Static.inputType == TG_InputType.Touch)
        {
            if (Input.touchCount == 2)
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Pinch zoom compares the finger distance before and after this frame: spreading
                // the fingers 100 pixels further apart gives -0.1, which shrinks the size and
                // zooms in.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                float difference = prevMagnitude - currentMagnitude;

                cameraDeltaSize = difference * 0.001f;
            }
        }
        else
        {
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            // Scrolling up zooms in; Floor and Ceil turn any scroll into a whole step, so a 0.1
            // scroll changes the size by 1.
            cameraDeltaSize = -scroll;
            if (cameraDeltaSize < 0)
                cameraDeltaSize = Mathf.Floor(cameraDeltaSize);
            else
                cameraDeltaSize = Mathf.Ceil(cameraDeltaSize);
        }

        if (cameraDeltaSize != 0)
        {
            cameraSize += cameraDeltaSize;
            if (cameraSize < minCameraSize)
            {
                cameraSize = minCameraSize;
            }
            else if (cameraSize > maxCameraSize)
            {
                cameraSize = maxCameraSize;
            }

            // The manager receives the requested step even when clamping limited the actual
            // change.
            TG_GenericSingleton<TG_GameManager>.Instance.CameraZoom(cameraDeltaSize);
            cameraDeltaSize = 0;

            // Kills the previous tween so rapid zooms retarget the 0.15 s ease instead of
            // stacking.
            cam.DOKill();
            cam.DOOrthoSize(cameraSize, 0.15f).SetEase(Ease.InOutQuad);
        }
    }   
}
