/*
 * Places a multi-tile level object in the map editor. The min and max properties turn the anchor
 * tile and the layout's center and size into a tile footprint. UpdatePos offsets the child sprite
 * and fits the BoxCollider2D around it, so data and goSprite must be set before Init runs it.
 */
using System;
using UnityEngine;

public class ME_LevelObjectController : ME_ObjectController {
    public TG_LevelObjectData2 data;
    public GameObject goSprite;

    public int minX {
        // Example: tileX 10, centerX 1 and width 3 give minX 9 and maxX 12, so maxX always sits
        // width tiles past minX.
        get { return this.tileX - this.data.layout.centerX; }
    }

    public int maxX {
        get { return (this.tileX - this.data.layout.centerX) + this.data.layout.width; }
    }

    public int minY {
        get { return this.tileY - this.data.layout.centerY; }
    }

    public int maxY {
        get { return (this.tileY - this.data.layout.centerY) + this.data.layout.height; }
    }


    public override void Init (bool isUI) {
        this.onSelectionDrag = false;
        this.isUI = isUI;
        this.UpdatePos ();
    }

    public void UpdatePos () {
        this.goSprite.transform.localPosition = new Vector3 (this.data.offsetX * TG_Static.UNIT_PER_PIXEL, this.data.offsetY * TG_Static.UNIT_PER_PIXEL);
        BoxCollider2D col = this.GetComponent<BoxCollider2D> ();
        col.size = this.goSprite.GetComponent<Renderer> ().bounds.size;
        Vector2 localPivot = this.goSprite.transform.localPosition;
        SpriteRenderer spr = this.goSprite.GetComponent<SpriteRenderer> ();
        // The collider takes the rendered size, then its center shifts by the sprite's local
        // offset minus its pivot in world units, so it covers where the sprite is drawn.
        col.offset = new Vector2 (col.size.x * 0.5f + localPivot.x - spr.sprite.pivot.x * TG_Static.UNIT_PER_PIXEL,
                                  col.size.y * 0.5f + localPivot.y - spr.sprite.pivot.y * TG_Static.UNIT_PER_PIXEL);

        spr.flipX = this.data.flipX;
    }

    private void Awake () {
        this.type = Type.Object;
    }
}
