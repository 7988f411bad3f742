using System;
using UnityEngine;

public class ME_LevelObjectController : ME_ObjectController {
    public TG_LevelObjectData2 data;
    public GameObject goSprite;

    public int minX {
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
        this.goSprite.transform.localPosition = new Vector3 (this.data.offsetX * 0.01f, this.data.offsetY * 0.01f);
        BoxCollider2D col = this.GetComponent<BoxCollider2D> ();
        col.size = this.goSprite.GetComponent<Renderer> ().bounds.size;
        Vector2 localPivot = this.goSprite.transform.localPosition;
        SpriteRenderer spr = this.goSprite.GetComponent<SpriteRenderer> ();
        col.offset = new Vector2 (col.size.x * 0.5f + localPivot.x - spr.sprite.pivot.x * 0.01f,
                                  col.size.y * 0.5f + localPivot.y - spr.sprite.pivot.y * 0.01f);

        spr.flipX = this.data.flipX;
    }

    private void Awake () {
        this.type = Type.Object;
    }
}
