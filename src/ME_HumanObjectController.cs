/*
 * Adds two facing flags to ME_ObjectController: Init caches the SpriteRenderer, and each setter
 * stores its flag and flips the sprite, flipY when not down, flipX when not right.
 */
using UnityEngine;

public class ME_HumanObjectController : ME_ObjectController {
    public bool isDown;
    public bool isRight;

    SpriteRenderer sr;

    public override void Init(bool isUI) {
        base.Init(isUI);

        sr = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Needs Init first, since sr is assigned only there.
    /// </summary>
    public void SetDirectionVertical(bool isDown) {
        this.isDown = isDown;

        if (isDown) {
            sr.flipY = false;
        }
        else {
            sr.flipY = true;
        }
    }

    public void SetDirectionHorizontal(bool isRight) {
        this.isRight = isRight;

        if (isRight) {
            sr.flipX = false;
        }
        else {
            sr.flipX = true;
        }
    }
}
