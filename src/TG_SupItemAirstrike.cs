/*
 * Airstrike: after the use is recorded, a plane image flies across the UI. Only when that
 * animation ends do explosionCount explosions land on distinct random passable tiles. Each
 * explosion uses the configured damage and a radius of explosionRadiusInTile tiles, with friendly
 * fire when the new game plus feature is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TG_SupItemAirstrike : TG_InGameSupportItem
{
    [SerializeField] private GameObject planePrefab;
    private GameObject spawnedPlane;
    [SerializeField] private Transform planeHolder;

    [SerializeField]
    private float planeMoveDuration;
    [SerializeField]
    private float planeFadeDuration;
    [SerializeField]
    private AudioClip planeSfx;

    [SerializeField]
    private int explosionCount;

    private float explosionRadius;
   
    [SerializeField]
    private float explosionRadiusInTile = 3;

    protected override void Awake()
    {
        base.Awake();

        explosionRadius = explosionRadiusInTile * TG_Static.TILE_SIZE;
    }

    public override void UseItem()
    {
        base.UseItem();

        StartCoroutine(DoUseItem());
    }

    IEnumerator DoUseItem()
    {
        yield return StartCoroutine(DoPlaneAnimation());

        // Copying the list lets each chosen tile be removed, so no two explosions share a
        // position, without changing the map's own list.
        var avaiableSpawnPos = new List<Vector3>(TG_GenericSingleton<TG_GameManager>.Instance.mapManager.tilePassablePosition);

        for (int i = explosionCount - 1; i >= 0; i--)
        {
            var spawnPos = avaiableSpawnPos[Random.Range(0, avaiableSpawnPos.Count)];
            avaiableSpawnPos.Remove(spawnPos);

            bool isFriendlyFire = false;

            if(TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.FRIENDLY_FIRE, false))
            {
                isFriendlyFire = true;
            }

            TG_GenericSingleton<TG_GameManager>.Instance.bulletManager.SpawnExplosion(TG_SupportItemType.Grenade.ToString(), explosionRadius, damage, spawnPos, true, isFriendlyFire, 0f, false, 200);
        }
    }

    IEnumerator DoPlaneAnimation()
    {
        yield return new WaitForEndOfFrame();

        if (spawnedPlane == null)
            spawnedPlane = Instantiate(planePrefab, planeHolder, false);
        spawnedPlane.SetActive(true);

        Image planeImage = spawnedPlane.GetComponent<Image>();
        RectTransform planeRect = spawnedPlane.GetComponent<RectTransform>();

        var planeSize = planeRect.sizeDelta;
        // Zero-duration tweens hide the plane and place it two widths left of its anchor before
        // the visible move starts next frame.
        planeImage.DOFade(0f, 0f);
        planeRect.DOAnchorPosX(-(planeSize.x * 2), 0f);

        yield return null;

        planeImage.DOFade(1f, planeFadeDuration);
        planeRect.DOAnchorPosX(planeSize.x * 2, planeMoveDuration);

        // The fade-out starts so that it ends with the move: a 3 s move and a 0.5 s fade wait 2.5
        // s first. The plane is then deactivated, not destroyed.
        yield return new WaitForSeconds(planeMoveDuration - planeFadeDuration);
        planeImage.DOFade(0f, planeFadeDuration).OnComplete(() => { spawnedPlane.gameObject.SetActive(false); });
    }
}
