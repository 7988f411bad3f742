/*
 * Places a collider on one map tile. Init moves the object to the tile index times the tile size
 * and names it Collider_<y>_<x>; e.g. tileX 3, tileY 5 gives Collider_5_3. It then adds a
 * BoxCollider2D 0.02 wider and taller than a tile, on the ObstacleLevelObject layer.
 */
using UnityEngine;

public class TG_LevelObjectMapCollider : MonoBehaviour {

    public int tileX;
    public int tileY;

    public BoxCollider2D boxCollider;

    public void Init(int tileX, int tileY) {
        this.tileX = tileX;
        this.tileY = tileY;
        
        gameObject.tag = "levelObjectMapCollider";
        gameObject.name = "Collider_" + tileY + "_" + tileX;

        transform.position = new Vector3(tileX * TG_Static.TILE_SIZE_X, tileY * TG_Static.TILE_SIZE_Y, 0);

        boxCollider = gameObject.AddComponent<BoxCollider2D>();
        boxCollider.offset = new Vector2(0f, 0f);
        boxCollider.size = new Vector2(TG_Static.TILE_SIZE_X + .02f, TG_Static.TILE_SIZE_Y + .02f);
        boxCollider.transform.gameObject.layer = LayerMask.NameToLayer("ObstacleLevelObject");
    }
}
