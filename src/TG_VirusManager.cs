/*
 * Spreads a virus burst across map tiles, damaging and possibly infecting humans it touches. A
 * main spawn places one virus with four or eight directions. After virusSpreadDelay, each virus
 * spawns one child per unblocked direction, carrying only that direction and one less range, so
 * every arm grows in a straight line. All viruses of one burst share a hit list, so each human is
 * hit at most once per burst. UpdateDefault must be called every tick with the elapsed time to
 * infect, spread and expire viruses.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_VirusManager : MonoBehaviour
{
    /// <summary>
    /// Charges the player can spend. Spawns not made by the player ignore it.
    /// </summary>
    public int avaiableVirus;

    [SerializeField] private GameObject virusPrefab;
    [SerializeField] private int virusRangeInTile = 2;
    [SerializeField] private float virusSpreadDelay = 0.1f;
    [SerializeField] private float virusRadiusInTile = 0.75f;
    [SerializeField] private float virusLifeTime = 1f;
    [SerializeField] private float virusDamage = 1000f;
    [SerializeField] private float infectionChance = 1f;
    [SerializeField] private float explosionRadiusInTile = 1f;
    [SerializeField] private int explosionDamage = 100;

    private static readonly Vector2[] fourWay = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
    private static readonly Vector2[] eightWay = { Vector2.up, Vector2.down, Vector2.left, Vector2.right, Vector2.one, -Vector2.one, new Vector2(1, -1), new Vector2(-1, 1) };

    private List<Virus> activeViruses = new List<Virus>();

    private class Virus
    {
        public GameObject visual;
        public Vector2 tile;
        public Vector2[] directions;
        public int range;
        public float timer;
        public bool hasSpread, isEnd;
        public List<TG_CharacterBase> hitCharacters;
    }

    public void SpawnMainViruses(Vector3 worldPos, bool fromPlayer = false)
    {
        if (fromPlayer)
        {
            if (avaiableVirus <= 0)
            {
                return;
            }
            avaiableVirus--;
        }

        Vector2[] directions = TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.VIRUS_EIGHT_WAY) ? eightWay : fourWay;
        // Each burst starts with a fresh shared hit list.
        SpawnVirus(TG_MapManager.ConvertMapPosToTilePos(worldPos), directions, virusRangeInTile, new List<TG_CharacterBase>());
    }

    // One virus a tile; after virusSpreadDelay it spreads one tile further along each of its directions.
    private void SpawnVirus(Vector2 tile, Vector2[] directions, int range, List<TG_CharacterBase> hitCharacters)
    {
        Virus virus = new Virus();
        virus.tile = tile;
        virus.directions = directions;
        virus.range = range;
        virus.hitCharacters = hitCharacters;
        Vector3 position = tile * TG_Static.TILE_SIZE;
        virus.visual = Instantiate(virusPrefab, position, Quaternion.identity, transform);
        activeViruses.Add(virus);

        if (TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.VIRUS_LEAVES_GOO))
        {
            TG_SupItemGoo goo = (TG_SupItemGoo)TG_GameManager.Instance.supportItemManager.GetItemByType(TG_SupportItemType.Goo);
            goo.SpawnTrap(position, goo.GetGooLifeTime(), false);
        }
    }

    private bool IsBlocked(Vector2 tile)
    {
        TG_MapManager mapManager = TG_GameManager.Instance.mapManager;
        // In wall-penetrating mode, only tiles outside the map bounds block the spread.
        if (TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.VIRUS_PENETRATES_WALL))
        {
            return mapManager.IsOutOfMapBounds((int)tile.x, (int)tile.y);
        }
        if (!mapManager.CheckIfTilePosIsUnpassable(tile))
        {
            return false;
        }
        Collider2D mapCollider = Physics2D.OverlapPoint(tile * TG_Static.TILE_SIZE, TG_Static.LAYER_OBSTACLE);
        TG_LevelObject levelObject = mapCollider != null ? mapCollider.GetComponentInParent<TG_LevelObject>() : null;
        // An unpassable tile blocks the spread unless the obstacle found there belongs to a level
        // object marked passableVirus. A tile with no obstacle collider also blocks.
        return levelObject == null || !levelObject.data.passableVirus;
    }

    public void UpdateDefault(float elapsedTime)
    {
        // The loop runs backwards so RemoveAt is safe. Children appended during this pass lie
        // beyond the start index, so they are first processed on the next tick.
        for (int i = activeViruses.Count - 1; i >= 0; i--)
        {
            Virus virus = activeViruses[i];
            virus.timer += elapsedTime;
            InfectHumans(virus);

            if (!virus.hasSpread && virus.timer >= virusSpreadDelay)
            {
                virus.hasSpread = true;
                // isEnd stays true when no child is spawned, which marks an arm's tip. With range
                // 0 the loop never runs, so the tip is always an end.
                virus.isEnd = true;
                for (int d = 0; d < virus.directions.Length && virus.range > 0; d++)
                {
                    Vector2 next = virus.tile + virus.directions[d];
                    if (!IsBlocked(next))
                    {
                        virus.isEnd = false;
                        SpawnVirus(next, new[] { virus.directions[d] }, virus.range - 1, virus.hitCharacters);
                    }
                }
            }

            if (virus.timer >= virusLifeTime)
            {
                // In explosive mode, only arm tips explode when they expire.
                if (virus.isEnd && TG_NewGamePlusManager.GetFeatureActivationStatus(TG_NewGamePlusType.VIRUS_EXPLOSIVE))
                {
                    TG_GameManager.Instance.bulletManager.SpawnExplosion("Virus", explosionRadiusInTile * TG_Static.TILE_SIZE, explosionDamage, virus.visual.transform.position, true, false, infectionChance, true);
                }
                Destroy(virus.visual);
                activeViruses.RemoveAt(i);
            }
        }
    }

    private void InfectHumans(Virus virus)
    {
        float radius = virusRadiusInTile * TG_Static.TILE_SIZE;
        List<TG_CharacterBase> humanList = TG_GameManager.Instance.charaManager.humanList;
        for (int i = humanList.Count - 1; i >= 0; i--)
        {
            TG_CharacterBase human = humanList[i];
            // Skips humans that are null, dead or already hit by this burst.
            if (human == null || human.IsDead || virus.hitCharacters.Contains(human))
            {
                continue;
            }
            Vector3 offset = human.transform.position - virus.visual.transform.position;
            // Ignores z so the radius check works in the 2D plane.
            offset.z = 0;
            if (offset.magnitude <= radius)
            {
                virus.hitCharacters.Add(human);
                human.Damage(virusDamage, infectionChance, null, "Virus");
            }
        }
    }
}
