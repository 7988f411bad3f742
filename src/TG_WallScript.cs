/*
 * Builds a wall tile as a box mesh textured from the renderer's material, adds a BoxCollider2D on
 * the ObstacleWall layer, and tracks hit points. The short Init picks the top sprite rectangle
 * from the destructible flag and forwards to the full Init. The full Init sets hp and builds 24
 * vertices, four per face, mapping one face to the top sprite and the others to the main sprite.
 * Damage lowers hp and reports when it reaches zero or below.
 */
using UnityEngine;

public class TG_WallScript : MonoBehaviour {

    private int _type;

    public int hp;
    public bool destructible;

    [SerializeField]
    public Sprite indestructibleTopSprite;
    [SerializeField]
    public Sprite destructibleTopSprite;

    public void Init(Rect spriteRect, bool destructible = false, int hp = 0) {
        // A wall that is not destructible uses indestructibleTopSprite and a destructible one uses
        // destructibleTopSprite; the chosen sprite must be assigned, since its rect is read here.
        Init(spriteRect, destructible, hp, !destructible ? indestructibleTopSprite.rect : destructibleTopSprite.rect);
    }

    public void Init(Rect spriteRect, bool destructible, int hp, Rect topSpriteRect) {
        this.hp = hp;
        this.destructible = destructible;

        // Adds a MeshFilter rather than fetching one, so the object must not have one yet; a
        // MeshRenderer must already exist for the texture lookup below.
        MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();

        Mesh mesh = meshFilter.mesh;
        mesh.Clear();

        #region Vertices

        float width = TG_Static.TILE_SIZE_X;
        float height = TG_Static.TILE_SIZE_Y;
        float depth = TG_Static.TILE_SIZE_Y;
        float heightWall = TG_Static.TILE_SIZE_Y;

        // With w = TILE_SIZE_X and h = TILE_SIZE_Y, p0, p1, p4 and p5 outline the tile at z 0. p2,
        // p3, p6 and p7 are the same corners raised by h and moved to z = -h, so the box slants
        // upward as it comes toward a camera looking along +z.
        Vector3 p0 = new Vector3(-width * .5f, -height * .5f, 0);
        Vector3 p1 = new Vector3(width * .5f, -height * .5f, 0);

        Vector3 p2 = new Vector3(width * .5f, -height * .5f + heightWall, -depth);
        Vector3 p3 = new Vector3(-width * .5f, -height * .5f + heightWall, -depth);

        Vector3 p4 = new Vector3(-width * .5f, height * .5f, 0);
        Vector3 p5 = new Vector3(width * .5f, height * .5f, 0);

        Vector3 p6 = new Vector3(width * .5f, height * .5f + heightWall, -depth);
        Vector3 p7 = new Vector3(-width * .5f, height * .5f + heightWall, -depth);

        Vector3[] vertices = new Vector3[] {
            	p0, p1, p2, p3, p7, p4,
            	p0, p3, p4, p5, p1, p0,
            	p6, p7, p3, p2, p5, p6,
            	p2, p1, p7, p6, p5, p4
        };

        Vector3 down = Vector3.down;
        Vector3 back = Vector3.back;
        Vector3 left = Vector3.left;
        Vector3 right = Vector3.right;
        Vector3 forward = Vector3.forward;
        Vector3 up = Vector3.up;

        Vector3[] normals = new Vector3[] {
            down, down, down, down,			//bottom
            left, left, left, left,			//left
            forward, forward, forward, forward,		//front
            back, back, back, back,		//back
            right, right, right, right,			//right
            up, up, up, up				//top
        };
        #endregion

        #region UVs
        Texture tex = GetComponent<MeshRenderer>().sharedMaterial.mainTexture;
        float texWidth = tex.width;
        float texHeight = tex.height;

        float uvXMin = spriteRect.xMin / texWidth;
        float uvXMax = spriteRect.xMax / texWidth;
        float uvYMin = spriteRect.yMin / texHeight;
        float uvYMax = spriteRect.yMax / texHeight;

        Vector2 uvBottomLeft = new Vector2(uvXMin, uvYMin);
        Vector2 uvBottomRight = new Vector2(uvXMax, uvYMin);
        Vector2 uvTopLeft = new Vector2(uvXMin, uvYMax);
        Vector2 uvTopRight = new Vector2(uvXMax, uvYMax);

        uvXMin = topSpriteRect.xMin / texWidth;
        uvXMax = topSpriteRect.xMax / texWidth;
        uvYMin = topSpriteRect.yMin / texHeight;
        uvYMax = topSpriteRect.yMax / texHeight;

        Vector2 topUvBottomLeft = new Vector2(uvXMin, uvYMin);
        Vector2 topUvBottomRight = new Vector2(uvXMax, uvYMin);
        Vector2 topUvTopLeft = new Vector2(uvXMin, uvYMax);
        Vector2 topUvTopRight = new Vector2(uvXMax, uvYMax);

        // Vertices 12–15 (p6, p7, p3, p2) form the face at z = -h and alone use topSpriteRect;
        // e.g. a top rect from x 64 to 96 on a 256-wide texture gives u 0.25–0.375.
        Vector2[] uvs = new Vector2[24] {
            uvBottomLeft, 	uvBottomRight, 	uvTopRight, 	uvTopLeft, 	uvTopRight, 	uvTopLeft, 	uvBottomLeft, 	uvBottomRight, 	uvTopRight, 	uvTopLeft, 	uvBottomLeft, 	uvBottomRight,
            topUvBottomLeft,   topUvBottomRight,  topUvTopRight,     topUvTopLeft,   uvTopRight,     uvTopLeft,      uvBottomLeft,   uvBottomRight,  uvTopRight,     uvTopLeft,      uvBottomLeft,   uvBottomRight
        };
        #endregion

        int[] trifaces = new int[36] {
            3, 1, 0,
            3, 2, 1,
            7, 5, 4,
            7, 6, 5,
            11, 9, 8,
            11, 10, 9,
            15, 13, 12,
            15, 14, 13,
            19, 17, 16,
            19, 18, 17,
            23, 21, 20,
            23, 22, 21,
        };


        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uvs;
        mesh.triangles = trifaces;

        mesh.RecalculateBounds();
        // RecalculateNormals replaces the normals assigned above with normals derived from the
        // triangles.
        mesh.RecalculateNormals();

        BoxCollider2D bc = gameObject.AddComponent<BoxCollider2D>();
        bc.offset = new Vector2(0f, 0f);
        // Each collider reaches 0.01 past its tile edge, so neighbouring walls overlap by 0.02 and
        // leave no gap.
        bc.size = new Vector2(TG_Static.TILE_SIZE_X + .02f, TG_Static.TILE_SIZE_Y + .02f);

        transform.gameObject.layer = LayerMask.NameToLayer("ObstacleWall");
    }

    public int type { get { return _type; } set { _type = value; } }

    /// <summary>
    /// e.g. hp 3 with Damage(2) twice returns false, then true with hp at -1.
    /// </summary>
    public bool Damage(int val) {
        hp -= val;
        return (hp <= 0);
    }
}
