/*
 * Textures a floor tile with one sprite's rectangle taken from the renderer material's texture.
 * Init rewrites the UVs of the mesh already on the MeshFilter. Init2 clears that mesh, rebuilds it
 * as a tile-sized quad facing -z, and adds a trigger BoxCollider2D of the same size.
 */
using UnityEngine;

public class TG_FloorScript : MonoBehaviour {

    /// <summary>
    /// Turns the pixel rectangle into 0–1 texture coordinates by dividing by the texture size; e.g.
    /// x 32 to 64 and y 0 to 32 on a 256×128 texture give u 0.125–0.25 and v 0–0.25. The four UVs
    /// must match the mesh's vertex count, and their corner order (bottom-left, top-right,
    /// bottom-right, top-left) must match the order of those vertices.
    /// </summary>
    public void Init(Rect spriteRect, int scale = 1) {
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();

        // Reading mesh rather than sharedMesh gives this renderer its own mesh copy, so other
        // floors that share the asset keep their UVs.
        Mesh mesh = meshFilter.mesh;

        Texture tex = GetComponent<MeshRenderer>().material.mainTexture;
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

        Vector2[] uvs = new Vector2[4] {
            uvBottomLeft, uvTopRight, uvBottomRight, uvTopLeft
        };

        mesh.uv = uvs;

        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    /// <summary>
    /// Builds the geometry from scratch: p0 to p3 are the bottom-left, bottom-right, top-left and
    /// top-right corners of a TILE_SIZE_X by TILE_SIZE_Y rectangle centred on the origin at z 0.
    /// </summary>
    public void Init2(Rect spriteRect) {
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();

        Mesh mesh = meshFilter.mesh;
        mesh.Clear();

        #region Vertices

        float width = TG_Static.TILE_SIZE_X;
        float height = TG_Static.TILE_SIZE_Y;

        Vector3 p0 = new Vector3(-width * .5f, -height * .5f, 0);
        Vector3 p1 = new Vector3(width * .5f, -height * .5f, 0);
        Vector3 p2 = new Vector3(-width * .5f, height * .5f, 0);
        Vector3 p3 = new Vector3(width * .5f, height * .5f, 0);

        Vector3[] vertices = new Vector3[] {
            p0, p1, p2, p3
        };

        Vector3 down = Vector3.down;
        Vector3 back = Vector3.back;
        Vector3 left = Vector3.left;
        Vector3 right = Vector3.right;
        Vector3 forward = Vector3.forward;
        Vector3 up = Vector3.up;

        Vector3[] normals = new Vector3[] {
            down, down, down, down,             //bottom
            left, left, left, left,             //left
            forward, forward, forward, forward,       //front
            back, back, back, back,     //back
            right, right, right, right,             //right
            up, up, up, up              //top
        };
        #endregion

        #region UVs
        Texture tex = GetComponent<MeshRenderer>().material.mainTexture;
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

        Vector2[] uvs = new Vector2[24] {
            uvBottomLeft, uvBottomRight, uvTopRight, uvTopLeft, uvTopRight, uvTopLeft, uvBottomLeft, uvBottomRight, uvTopRight, uvTopLeft, uvBottomLeft, uvBottomRight,
            uvBottomLeft, uvBottomLeft, uvBottomLeft, uvBottomLeft, uvTopRight, uvTopLeft, uvBottomLeft, uvBottomRight, uvTopRight, uvTopLeft, uvBottomLeft, uvBottomRight
        };
        #endregion

        int[] trifaces = new int[36] {
            3,1,0,
            3,2,1,
            7,5,4,
            7,6,5,
            11,9,8,
            11,10,9,
            15,13,12,
            15,14,13,
            19,17,16,
            19,18,17,
            23,21,20,
            23,22,21,
		};

        mesh.vertices = vertices;
        mesh.normals = new Vector3[] { back, back, back, back };
        mesh.uv = new Vector2[] { uvBottomLeft, uvBottomRight, uvTopLeft, uvTopRight };
        // Triangles (p3, p1, p0) and (p3, p0, p2) run clockwise when seen from -z, which Unity
        // treats as the front, so a camera looking along +z sees the quad.
        mesh.triangles = new int[] { 3, 1, 0, 3, 0, 2 };

        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        // Every call adds one more collider; as a trigger it reports overlaps without blocking
        // movement.
        BoxCollider2D bc = gameObject.AddComponent<BoxCollider2D>();
        bc.offset = new Vector2(0f, 0f);
        bc.size = new Vector3(TG_Static.TILE_SIZE_X, TG_Static.TILE_SIZE_Y);
        bc.isTrigger = true;

    }
}
