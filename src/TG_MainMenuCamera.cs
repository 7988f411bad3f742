/*
 * Lets the menu camera drift. ChangeBorders turns the map size in tiles into a rectangle of
 * allowed positions, moves the camera inside it and picks a random target. LateUpdate moves the
 * camera toward that target at panSpeed world units per second and picks a new target on arrival.
 * Nothing moves until ChangeBorders has set gameManager.
 */
using System.Collections;
using UnityEngine;

public class TG_MainMenuCamera : MonoBehaviour
{
    public TG_GameManagerMainMenu gameManager;

    [SerializeField] private GameObject noiseTransition;
    [SerializeField] private float panSpeed = 0.2f;

    private Vector2 minBorder;
    private Vector2 maxBorder;
    private Vector3 panTarget;

    public void ChangeBorders(TG_GameManagerMainMenu gm)
    {
        gameManager = gm;
        TG_MapManager mapManager = gm.mapManager;
        minBorder = new Vector2(TG_Static.TILE_SIZE_X - TG_Static.TILE_HALFSIZE, TG_Static.TILE_SIZE_Y - TG_Static.TILE_HALFSIZE);
        maxBorder = new Vector2(mapManager.mapWidth * TG_Static.TILE_SIZE_X - TG_Static.TILE_HALFSIZE, mapManager.mapHeight * TG_Static.TILE_SIZE_Y - TG_Static.TILE_HALFSIZE);
        // Keeps the maximum at or above the minimum, so Clamp and Random.Range get ordered bounds
        // on maps one tile wide or high.
        maxBorder.x = Mathf.Clamp(maxBorder.x, minBorder.x, float.MaxValue);
        maxBorder.y = Mathf.Clamp(maxBorder.y, minBorder.y, float.MaxValue);
        ClampCamera();
        PickPanTarget();
    }

    public void ForceNoiseTransition(float duration)
    {
        // Coroutines can only start on an active object, so the transition is skipped while this
        // one is inactive.
        if (noiseTransition != null && isActiveAndEnabled)
        {
            StartCoroutine(DoNoiseTransition(duration));
        }
    }

    private IEnumerator DoNoiseTransition(float duration)
    {
        noiseTransition.SetActive(true);
        yield return new WaitForSeconds(duration);
        noiseTransition.SetActive(false);
    }

    private void LateUpdate()
    {
        if (gameManager == null)
        {
            return;
        }
        Transform cameraTransform = Camera.main.transform;
        float distance = Vector3.Distance(cameraTransform.position, panTarget);
        float step = panSpeed * Time.deltaTime;
        // Snaps to the target when this frame's step would reach it, so the camera never
        // overshoots.
        if (distance <= step)
        {
            cameraTransform.position = panTarget;
            PickPanTarget();
        }
        else
        {
            // Lerping by step/distance moves exactly one step along the line. Example: 0.2 units
            // per second over 0.02 s at distance 1 gives a fraction of 0.004.
            cameraTransform.position = Vector3.Lerp(cameraTransform.position, panTarget, step / distance);
        }
    }

    private void PickPanTarget()
    {
        // The target keeps the camera's current z, so only x and y wander.
        panTarget = new Vector3(Random.Range(minBorder.x, maxBorder.x), Random.Range(minBorder.y, maxBorder.y), Camera.main.transform.position.z);
    }

    private void ClampCamera()
    {
        Transform cameraTransform = Camera.main.transform;
        Vector3 position = cameraTransform.position;
        position.x = Mathf.Clamp(position.x, minBorder.x, maxBorder.x);
        position.y = Mathf.Clamp(position.y, minBorder.y, maxBorder.y);
        cameraTransform.position = position;
    }
}
