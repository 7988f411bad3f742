/*
 * Builds a grid-based level from map data and keeps its walkability state in step with the A* grid
 * graph. Init must run first: it fills the name-keyed sprite, wall and level-object libraries from
 * Resources, creates the container hierarchy under one holder object and copies the map size.
 * GenerateMap then walks every cell, placing floors, walls and level objects and marking blocked
 * cells in a bool grid through SetMapUnPassableTile, which also bumps a version counter. After
 * that it builds spawn points, merges the ground meshes, adds edge rings, scans the graph, tags
 * restricted nodes and copies the character areas. Later calls read and change this same state:
 * damaging walls, destroying objects (with debris, coins, drops and statistics), filtering
 * waypoints, highlighting tiles and showing interaction icons.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class TG_MapManager : MonoBehaviour
{    
    /// <summary>
    /// Libraries keyed by asset name, filled once in Init; the map data stores these names per
    /// cell, so an unknown name throws at lookup in GenerateMap.
    /// </summary>
    private Dictionary<string, TG_LevelObjectData2> libraryLevelObject = new Dictionary<string, TG_LevelObjectData2>();
    private Dictionary<string, TG_WallObjectData> libraryWallObject = new Dictionary<string, TG_WallObjectData>();
    private Dictionary<string, Sprite> libraryGroundObject = new Dictionary<string, Sprite>();

    [Header("Map Setting")]
    public int mapWidth;
    public int mapHeight;
    public float mapRealWidth;
    public float mapRealHeight;
    /// <summary>
    /// Counts changes to the blocked-cell grid so that readers of MapVersion can tell when it has
    /// moved on. GenerateMap sets it back to 0 once the build is done.
    /// </summary>
    int _mapVersion;
    [SerializeField, Range(0, 100)] int wallSpawnChance;

    [Header("Map Tiles Prefab")]
    [SerializeField] GameObject floorPrefab;
    [SerializeField] GameObject floorEdgePrefab;
    [SerializeField] GameObject wallPrefab;
    [SerializeField] GameObject levelObjectPrefab;
    [SerializeField] GameObject lightPrefab;

    [Header("Tiles Data Container")]
    public List<Vector3> floorPosition;
    public List<Vector3> wallPosition;
    public List<Vector3> tilePassablePosition;
    /// <summary>
    /// World positions of spawn points, built from pairs of tile coordinates in the map data. When
    /// no pairs are given, it holds one point at tile (-1, -1), outside the map.
    /// </summary>
    public Vector3[] spawnPosition;

    [Header("Destructable Object Debris Prefab")]
    public GameObject debrisPrefab;

    [Header("Interactable Icon Prefab")]
    public GameObject iconPrefab;

    [SerializeField]
    private GameObject mapHighligtherGo;

    public GameObject mapHolder;
    GameObject levelObjectContainer;
    public GameObject levelObjectLightContainer;
    GameObject wallObjectContainer;
    GameObject groundObjectContainer;
    GameObject groundEdgeObjectContainer;

    public TG_MapData mapData;

    /// <summary>
    /// Both grids are indexed [y, x] (row first) and sized mapHeight by mapWidth in GenerateMap;
    /// they stay null until GenerateMap runs.
    /// </summary>
    TG_WallScript[,] mapWall;
    bool[,] mapUnPassableTile;

    public List<TG_LevelObject> levelObjectInteractableList;
    public List<TG_LevelObject> levelObjectPlayerInteractableList;
    public List<TG_LevelObject> levelObjectAnimatedList;

    /// <summary>
    /// Set by SetNeedToRefreshAStar and acted on in UpdateDefault, so many requests in one tick
    /// lead to a single rescan.
    /// </summary>
    bool needToRefreshAStar = false;

    /// <summary>
    /// Maps a character type string to its own waypoint list; characters with no entry fall back to
    /// humanPublicArea.
    /// </summary>
    public Dictionary<string, List<Vector3>> humanAreaDict;
    public List<Vector3> humanPublicArea;

    /// <summary>
    /// Tag value written onto grid nodes listed as restricted, so that pathfinding can tell them
    /// apart from untagged nodes.
    /// </summary>
    public const uint NODE_TAG_RESTRICT = 1;

    public const string GROUND_EDGE_NAME = "shadow";
    public const string GROUND_EDGECORNER_NAME = "shadowCorner";    

    #region Init

    /// <summary>
    /// Must run before GenerateMap, because generation reads the libraries, the containers and
    /// mapWidth/mapHeight. mapData has to be assigned before this call, since the size is copied
    /// from it at the end.
    /// </summary>
    public void Init ()
    {
        floorPosition = new List<Vector3>();
        wallPosition = new List<Vector3>();
        tilePassablePosition = new List<Vector3>();

        mapHolder = new GameObject ("Map Holder");

        groundObjectContainer = new GameObject ("groundObjectContainer");
        // The ground containers get a mesh combiner; its Init is called only after all their
        // children have been created.
        groundObjectContainer.AddComponent<TG_CombineMesh>();
        groundObjectContainer.transform.parent = mapHolder.transform;
        groundEdgeObjectContainer = new GameObject ("groundEdgeObjectContainer");
        groundEdgeObjectContainer.AddComponent<TG_CombineMesh>();
        groundEdgeObjectContainer.transform.parent = mapHolder.transform;

        wallObjectContainer = new GameObject ("wallObjectContainer");
        wallObjectContainer.transform.parent = mapHolder.transform;

        levelObjectContainer = new GameObject ("levelObjectContainer");
        levelObjectContainer.transform.parent = mapHolder.transform;
        levelObjectLightContainer = new GameObject("levelObjectLightContainer");
        levelObjectLightContainer.transform.parent = levelObjectContainer.transform;

        // Each library uses Dictionary.Add, so two assets with the same name throw here. Calling
        // Init a second time also throws, because the libraries are never cleared.
        InitGroundObject();
        InitWallObject();
        InitLevelObject();

        mapWidth = mapData.mapWidth;
        mapHeight = mapData.mapHeight;
        mapRealWidth = (mapWidth * TG_Static.TILE_SIZE_X);
        mapRealHeight = (mapHeight * TG_Static.TILE_SIZE_Y);
    }
    
    private void InitLevelObject()
    {
        GameObject[] levelObjectList = Resources.LoadAll<GameObject>("Map/LevelObject");

        foreach (GameObject go in levelObjectList)
        {
            TG_LevelObjectData2 levelObject = go.GetComponent<TG_LevelObjectData2>();
            libraryLevelObject.Add(levelObject.name, levelObject);
        }
    }
    private void InitGroundObject()
    {
        var groundSprites = Resources.LoadAll<Sprite>("environments");
        foreach (var groundSprite in groundSprites)
        {
            libraryGroundObject.Add(groundSprite.name, groundSprite);
        }
    }
    private void InitWallObject()
    {
        TG_WallObjectData[] wallObjectList = Resources.LoadAll<TG_WallObjectData>("Map/WallObject");

        foreach (TG_WallObjectData wallObject in wallObjectList)
        {
            libraryWallObject.Add(wallObject.name, wallObject);
        }
    }
    #endregion End Init
        
    /// <summary>
    /// Places an instance at tile (x, y) scaled by the tile size, optionally stretches it to one
    /// tile, records its position before re-parenting, and attaches it under mapHolder.
    /// </summary>
    private void SpawnObject(List<Vector3> posList, GameObject goPrefab, float x, float y, bool scaleTile)
    {
        GameObject go = Instantiate(goPrefab);
        go.name = goPrefab.name;
        Transform trans = go.GetComponent<Transform>();
        trans.localPosition = new Vector3(x * TG_Static.TILE_SIZE_X, y * TG_Static.TILE_SIZE_Y);
        if (scaleTile) trans.localScale = new Vector3(TG_Static.TILE_SIZE_X, TG_Static.TILE_SIZE_Y, 1);
        else trans.localScale = Vector3.one;
        posList.Add(trans.localPosition);

        trans.SetParent (mapHolder.transform);
    }

    #region Map Generation Methods
    /// <summary>
    /// Map data arrays are flat and row-major. With mapWidth 10, the cell x=3, y=2 reads index
    /// 2*10+3 = 23. Each cell may hold a floor, a wall and a level object at once, and each of them
    /// can mark the cell blocked.
    /// </summary>
    public void GenerateMap()
    {
        if (mapData == null) return;

        // The graph is resized and centred before any scan, so its node grid matches mapWidth by
        // mapHeight.
        SetAstarSetting();

        int index;
        string item = string.Empty;

        levelObjectInteractableList = new List<TG_LevelObject>();
        levelObjectPlayerInteractableList = new List<TG_LevelObject>();
        levelObjectAnimatedList = new List<TG_LevelObject>();

        // The grids are rebuilt here, so each call starts with every cell passable.
        mapWall = new TG_WallScript [mapHeight, mapWidth];
        mapUnPassableTile = new bool[mapHeight, mapWidth];

        for (int y = 0; y < mapHeight; y++)
        {
            for (int x = 0; x < mapWidth; x++)
            {
                index = y * mapWidth + x;

                // FLOOR
                item = mapData.mapGround[index];
                if (!string.IsNullOrEmpty(item))
                {
                    GameObject floor = Instantiate(floorPrefab, new Vector3(x * TG_Static.TILE_SIZE_X, y * TG_Static.TILE_SIZE_Y, 0), Quaternion.identity, groundObjectContainer.transform);
                    floor.name = item;
                    floor.GetComponent<TG_FloorScript>().Init(libraryGroundObject[item].textureRect, 1);
                    floorPosition.Add(floor.transform.position);

                    // A floor whose name ends in "[x]" or "[X]" gets a solid collider and counts
                    // as blocked even though no wall is placed there.
                    if (floor.name.EndsWith("[x]") || floor.name.EndsWith("[X]"))
                    {
                        CreateTileCollider(x, y);
                        SetMapUnPassableTile(x, y, true);
                    }
                }

                // WALL
                item = mapData.mapWall[index];
                if (!string.IsNullOrEmpty(item))
                {
                    TG_WallObjectData wallData = libraryWallObject[item];
                    GameObject wall = Instantiate(wallPrefab);
                    // Only walls that can be destroyed go under wallObjectContainer. The rest join
                    // the ground container and are merged into its combined mesh, so they can no
                    // longer be removed one by one.
                    if (wallData.destructable)
                        wall.transform.parent = wallObjectContainer.transform;
                    else wall.transform.parent = groundObjectContainer.transform;

                    wall.transform.localPosition = new Vector3(x * TG_Static.TILE_SIZE_X, y * TG_Static.TILE_SIZE_Y, 0);
                    wall.name = item;

                    TG_WallScript wallScript = wall.GetComponent<TG_WallScript>();
                    // The sprite region is always taken for the Atlantic city variant, whatever
                    // the map.
                    wallScript.Init(wallData.GetSprite(TG_Static.CITIES.Atlantic).textureRect, wallData.destructable, wallData.hp);
                    mapWall[y, x] = wallScript;

                    wallPosition.Add(wall.transform.position);
                    SetMapUnPassableTile(x, y, true);
                }                

                // LEVEL OBJECT
                item = mapData.mapLevelObject[index];
                if (!string.IsNullOrEmpty(item))
                {
                    // The level-object interaction lists must already exist, because
                    // CreateLevelObject adds to them; that is why they are created above, before
                    // this loop.
                    CreateLevelObject(libraryLevelObject[item], x * TG_Static.TILE_SIZE_X, y * TG_Static.TILE_SIZE_Y);
                }
            }
        }


        //SPAWN OBJECT
        int positionCount = mapData.spawnObjectPosition.Length;
        if (positionCount > 0)
        {
            positionCount /= 2;
            spawnPosition = new Vector3[positionCount];

            for (int i = 0; i < positionCount; i++)
            {
                int pairIndex = i * 2;
                this.spawnPosition[i] = new Vector3(mapData.spawnObjectPosition[pairIndex + 0] * TG_Static.TILE_SIZE_X, mapData.spawnObjectPosition[pairIndex + 1] * TG_Static.TILE_SIZE_Y);
            }
        }
        else
        {
            this.spawnPosition = new Vector3[1];
            this.spawnPosition[0] = new Vector3(-1 * TG_Static.TILE_SIZE_X, -1 * TG_Static.TILE_SIZE_Y);
        }

        // Merging runs after the loop so that every floor and every wall that cannot be destroyed
        // is included.
        groundObjectContainer.GetComponent<TG_CombineMesh>().Init();

        GenerateGroundEdges();

        // The handler must be added before the scan so that it fires for this scan. It removes
        // itself after one run, so later rescans do not rebuild tilePassablePosition.
        AstarPath.OnLatePostScan += UpdateTilePassablePosition;
        RefreshAstar();        

        InitHumanArea();              

        // SetMapUnPassableTile increments the version many times during the build, so it is set
        // back to 0 and the finished map starts at version 0.
        _mapVersion = 0;
    }

    /// <summary>
    /// Builds a one-tile solid box on the ObstacleLevelObject layer. The extra 0.02 on each side
    /// makes neighbouring boxes overlap slightly instead of meeting edge to edge.
    /// </summary>
    GameObject CreateTileCollider (int tileX, int tileY)
    {
        GameObject collider = new GameObject();
        collider.name = "Collider_" + tileY + "_" + tileX;
        collider.transform.parent = wallObjectContainer.transform;
        collider.transform.localPosition = new Vector3(tileX * TG_Static.TILE_SIZE_X, tileY * TG_Static.TILE_SIZE_Y, 0);
        BoxCollider2D boxCol = collider.AddComponent<BoxCollider2D>();
        boxCol.offset = new Vector2(0, 0);
        boxCol.size = new Vector2(TG_Static.TILE_SIZE_X + 0.02f, TG_Static.TILE_SIZE_Y + 0.02f);
        collider.transform.gameObject.layer = LayerMask.NameToLayer("ObstacleLevelObject");

        return collider;
    }

    public GameObject CreateLevelObject(TG_LevelObjectData2 levelObjectData, float posX, float posY)
    {
        return CreateLevelObject(levelObjectData, new Vector3(posX, posY));
    }
    /// <summary>
    /// Registers the object in each list whose flag it has, optionally adds a light, and then
    /// blocks every cell of its layout grid. It must run after GenerateMap has created the
    /// interaction lists.
    /// </summary>
    public GameObject CreateLevelObject(TG_LevelObjectData2 levelObjectData, Vector3 pos)
    {
        GameObject levelObjectGO = Instantiate(levelObjectPrefab, levelObjectContainer.transform);
        levelObjectGO.name = levelObjectData.name;
        TG_LevelObject levelObject = levelObjectGO.GetComponent<TG_LevelObject>();
        levelObject.Init(levelObjectData, pos);

        // Init Level Object Interactions
        if (levelObject.isInteractable || levelObject.IsDestructable)
            levelObjectInteractableList.Add(levelObject);

        if (levelObject.isPlayerInteractable)
            levelObjectPlayerInteractableList.Add(levelObject);

        if (levelObject.isAnimated)
            levelObjectAnimatedList.Add(levelObject);

        // Init Level Object Light
        if (levelObject.data.lightSetting.isLightSource && SystemInfo.deviceType == DeviceType.Desktop)
        {
            GameObject lightGO = Instantiate(lightPrefab, levelObjectGO.transform);
            Light light = lightGO.GetComponent<Light>();
            float tempPosY = levelObject.data.lightSetting.posY * 0.01f;
            light.transform.localPosition = levelObject.spriteObj.transform.localPosition + new Vector3(levelObject.data.lightSetting.posX* 0.01f, -TG_Static.VIEW_ANGE_COS * tempPosY - 0.02f - 0.14f, TG_Static.VIEW_ANGE_SIN * tempPosY - 0.12f);
            light.color = levelObject.data.lightSetting.color;
            light.range = levelObject.data.lightSetting.range;
            light.intensity = levelObject.data.lightSetting.intensity;
            light.transform.parent = levelObjectLightContainer.transform;
        }

        // Rounds the world position to the nearest tile so that layout cells can be offset from it
        // in whole tiles.
        Vector2 tilePosCenter = ConvertMapPosToTilePos(pos);

        int blockPosY;
        int blockPosX;
        // Each true cell of the layout maps to the tile centre plus (x - centerX, y - centerY).
        // With width 3 and centerX 1 at tile x 5, cells 0..2 land on tiles 4..6. Cells outside the
        // map throw in SetMapUnPassableTile.
        for (int y = levelObject.data.layout.height - 1; y >= 0; y--)
        {
            for (int x = levelObject.data.layout.width - 1; x >= 0; x--)
            {
                if (levelObject.data.layout.grid[y].row[x])
                {
                    blockPosY = -levelObject.data.layout.centerY + y;
                    blockPosX = -levelObject.data.layout.centerX + x;
                    levelObject.mapColliders.Add(CreateLevelObjectMapCollider(levelObject, (int)(tilePosCenter.x + blockPosX), (int)(tilePosCenter.y + blockPosY)));
                }
            }
        }

        return levelObjectGO;
    }

    /// <summary>
    /// Creates a child of the level object that carries its tile coordinates, and marks that tile
    /// blocked, which also bumps the map version.
    /// </summary>
    public TG_LevelObjectMapCollider CreateLevelObjectMapCollider (TG_LevelObject levelObject, int tileX, int tileY)
    {
        GameObject levelObjectMapColliderGO = new GameObject();
        levelObjectMapColliderGO.transform.parent = levelObject.transform;
        TG_LevelObjectMapCollider levelObjectMapCollider = levelObjectMapColliderGO.AddComponent<TG_LevelObjectMapCollider>();
        levelObjectMapCollider.Init(tileX, tileY);

        SetMapUnPassableTile(tileX, tileY, true);

        return levelObjectMapCollider;
    }

    #endregion End Map Generation Methods

    #region Ground Methods

    /// <summary>
    /// Adds four rings around the map. The innermost ring lies one tile inside the border, uses
    /// separate edge and corner regions, and sits on the outer row and column of map tiles. The
    /// next three rings sit at the border and one and two tiles outside it, and all use the same
    /// one-pixel region. The container is then pushed to z -2 and its meshes are merged.
    /// </summary>
    void GenerateGroundEdges ()
    {
        GenerateSurroundingEdge(mapWidth - 2, mapHeight - 2, 1, 1, new Rect(0, 0, 32, 32), new Rect(32, 0, 32, 32));
        GenerateSurroundingEdge(mapWidth, mapHeight, 0, 0, new Rect(31, 31, 1, 1), new Rect(31, 31, 1, 1));
        GenerateSurroundingEdge(mapWidth + 2, mapHeight + 2, -1, -1, new Rect(31, 31, 1, 1), new Rect(31, 31, 1, 1));
        GenerateSurroundingEdge(mapWidth + 4, mapHeight + 4, -2, -2, new Rect(31, 31, 1, 1), new Rect(31, 31, 1, 1));

        groundEdgeObjectContainer.transform.localPosition = new Vector3(0, 0, -2f);
        groundEdgeObjectContainer.GetComponent<TG_CombineMesh>().Init();
    }

    /// <summary>
    /// The ring covers width by height tiles starting at (offsetX, offsetY). For the first half,
    /// the two cornerPos values hold x positions: the left column at offsetX-1 and the right at
    /// width+offsetX. Later they are reused for y positions: the bottom row at offsetY-1 and the
    /// top at height+offsetY. With width 10 and offset 0, the corners fall at x -1 and 10.
    /// </summary>
    void GenerateSurroundingEdge (int width, int height, int offsetX, int offsetY, Rect edgeTextureRect, Rect edgeCornerTextureRect)
    {
        int i;
        float cornerPosBottomY = (-1 + offsetX) * TG_Static.TILE_SIZE_X;
        float cornerPosTopY = (width + offsetX) * TG_Static.TILE_SIZE_X;
        int topMostIteration = height + offsetY - 1;

        // EDGE
        CreateGroundEdge(new Vector3(cornerPosBottomY, (topMostIteration + 1) * TG_Static.TILE_SIZE_Y), edgeCornerTextureRect, 0);
        CreateGroundEdge(new Vector3(cornerPosTopY, (topMostIteration + 1) * TG_Static.TILE_SIZE_Y), edgeCornerTextureRect, 270);
        CreateGroundEdge(new Vector3(cornerPosBottomY, (offsetY - 1) * TG_Static.TILE_SIZE_Y), edgeCornerTextureRect, 90);
        CreateGroundEdge(new Vector3(cornerPosTopY, (offsetY - 1) * TG_Static.TILE_SIZE_Y), edgeCornerTextureRect, 180);

        for (i=topMostIteration; i >= offsetY; i--)
        {
            CreateGroundEdge(new Vector3(cornerPosBottomY, i * TG_Static.TILE_SIZE_Y), edgeTextureRect, 90);
            CreateGroundEdge(new Vector3(cornerPosTopY, i * TG_Static.TILE_SIZE_Y), edgeTextureRect, 270);
        }

        cornerPosBottomY = (-1 + offsetY) * TG_Static.TILE_SIZE_Y;
        cornerPosTopY = (height + offsetY) * TG_Static.TILE_SIZE_Y;
        int rightMostIteration = width + offsetX - 1;

        for (i = rightMostIteration; i >= offsetX; i--)
        {
            CreateGroundEdge(new Vector3(i * TG_Static.TILE_SIZE_X, cornerPosBottomY), edgeTextureRect, 180);
            CreateGroundEdge(new Vector3(i * TG_Static.TILE_SIZE_X, cornerPosTopY), edgeTextureRect, 0);
        }
    }

    void CreateGroundEdge (Vector3 pos, Rect textureRect, float zRotation)
    {
        GameObject go = Instantiate(floorEdgePrefab, pos, Quaternion.Euler(0, 0, zRotation), groundEdgeObjectContainer.transform);
        go.GetComponent<TG_FloorScript>().Init(textureRect, 1);
    }    
    #endregion

    #region Astar Methods
    /// <summary>
    /// Returns the midpoint between the first and last tile centres. For 10 tiles of size 1, this
    /// gives 10*0.5 - 0.5 = 4.5, halfway between tile 0 at 0 and tile 9 at 9.
    /// </summary>
    public Vector3 GetCenterPoint()
    {
        float centerPosX = ((float)mapWidth * TG_Static.TILE_SIZE_X) * 0.5f - TG_Static.TILE_SIZE_X * 0.5f;
        float centerPosY = ((float)mapHeight * TG_Static.TILE_SIZE_Y) * 0.5f - TG_Static.TILE_SIZE_Y * 0.5f;
        Vector3 tempCenter = new Vector3(centerPosX, centerPosY);
        return tempCenter;
    }

    /// <summary>
    /// Sizes the active grid graph to one node per tile and centres it on the tiles; this runs
    /// before each map build's scan.
    /// </summary>
    public void SetAstarSetting ()
    {
        GridGraph gridGraph =  AstarPath.active.data.gridGraph;
        gridGraph.width = mapWidth;
        gridGraph.depth = mapHeight;
        gridGraph.SetDimensions(mapWidth, mapHeight, TG_Static.TILE_SIZE);
        Vector3 centerPoint = GetCenterPoint();
        gridGraph.center = centerPoint;
    }

    public void SetNeedToRefreshAStar()
    {
        needToRefreshAStar = true;
    }

    [ContextMenu("Refresh Astar")]
    public void RefreshAstar()
    {
        AstarPath.active.Scan();

        GridGraph gridGraph = AstarPath.active.data.gridGraph;


        int index;
        GridNode node;
        Vector3 restrictedPos;

        for (int i=mapData.humanRestrictedArea.Count-1; i >= 0; i--)
        {
            restrictedPos = mapData.humanRestrictedArea[i];
            index = (int)((gridGraph.depth - restrictedPos.y - 1) * gridGraph.width + restrictedPos.x);
            node = gridGraph.nodes[index];
            node.Tag = NODE_TAG_RESTRICT;
        }

        needToRefreshAStar = false;
    }

    /// <summary>
    /// Copies every area list into new lists, so changes made at runtime do not touch mapData.
    /// humanAreaList may be null, but humanPublicArea must not be. Two areas with the same type
    /// string make Add throw.
    /// </summary>
    public void InitHumanArea ()
    {
        humanAreaDict = new Dictionary<string, List<Vector3>>();
        TG_MapHumanAreaData humanAreaData;
        List<Vector3> areaPointList;
        int i, count;

        // Init Human Area Special
        if (mapData.humanAreaList != null)
        {
            for (int j = mapData.humanAreaList.Count - 1; j >= 0; j--)
            {
                humanAreaData = mapData.humanAreaList[j];
                count = humanAreaData.areaPointList.Count;
                areaPointList = new List<Vector3>();
                for (i = 0; i < count; i++)
                {
                    areaPointList.Add(humanAreaData.areaPointList[i]);
                }
                humanAreaDict.Add(humanAreaData.humanTypeString, areaPointList);
            }
        }

        // Init Human Public Area
        humanPublicArea = new List<Vector3>();

        count = mapData.humanPublicArea.Count;
        for (i = 0; i < count; i++)
        {
            humanPublicArea.Add(mapData.humanPublicArea[i]);
        }
    }

    /// <summary>
    /// Rebuilds the list of walkable tile positions from the graph. Node row r is written at world
    /// y (mapHeight-1-r)*TILE_SIZE_Y, matching the flip used for restricted nodes. With mapHeight 3
    /// and tile size 1, node row 2 lands at y 0 and node row 0 at y 2.
    /// </summary>
    public void UpdateTilePassablePosition (AstarPath astar)
    {
        tilePassablePosition = new List<Vector3>();

        GridGraph gridGraph = AstarPath.active.data.gridGraph;
        int index;
        GridNode node;
        float z = 0;
        for (int y = mapHeight - 1; y >= 0; y--)
        {
            for (int x = mapWidth - 1; x >= 0; x--)
            {
                index = y * gridGraph.width + x;
                node = gridGraph.nodes[index];
                if (node.Walkable) tilePassablePosition.Add(new Vector3(x * TG_Static.TILE_SIZE_X, z));
            }
            z += TG_Static.TILE_SIZE_Y;
        }        

        AstarPath.OnLatePostScan -= UpdateTilePassablePosition;
    }
    #endregion End Astar Methods

    #region Tile Editing Methods
    /// <summary>
    /// Changes the walkable flag of one node, indexed as row tileY times graph width plus tileX,
    /// with no bounds check and no rescan.
    /// </summary>
    public void SetAstarTile (int tileX, int tileY, bool walkable)
    {
        GridGraph gridGraph = AstarPath.active.data.gridGraph;
        GridNode node = gridGraph.nodes[tileY * gridGraph.width + tileX];
        node.Walkable = walkable;
    }

    public bool IsOutOfMapBounds (int tileX, int tileY)
    {
        if (tileY < 0 || tileX < 0 || tileY >= mapHeight || tileX >= mapWidth) return true;
        return false;
    }

    /// <summary>
    /// Only a wall that can be destroyed and whose Damage call returns true is removed. Unity's
    /// Destroy takes effect after the current frame, so mapWall can still be read further down to
    /// place the debris. Only the graph nodes inside that one tile's bounds are updated.
    /// </summary>
    public void DamageWallAt (int tileX, int tileY, int damage, string damagedBy)
    {
        if (IsOutOfMapBounds(tileX, tileY)) return;

        TG_WallScript wall = mapWall[tileY, tileX];
        if (wall != null && wall.destructible && wall.Damage(damage))
        {
            Destroy(wall.gameObject);
            SetMapUnPassableTile(tileX, tileY, false);

            // Adds one to the wall-destroy statistic, keyed by the source of the damage.
            TG_Static.gameData.AddGameStatisticProgress(TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.DESTROY_WALL, damagedBy), 1);

            Bounds bounds = new Bounds(
                new Vector3(tileX * TG_Static.TILE_SIZE_X, tileY * TG_Static.TILE_SIZE_Y),
                new Vector3(TG_Static.TILE_SIZE_X, TG_Static.TILE_SIZE_Y));

            AstarPath.active.UpdateGraphs(bounds);
            SpawnDebrisWall(mapWall[tileY, tileX].gameObject.transform.position);
        }
    }
    #endregion End Tile Editing Methods

    #region Debris Methods
    /// <summary>
    /// Marks the object dead before destroying it, so code that still holds a reference during this
    /// frame can see that it is gone.
    /// </summary>
    public void RemoveLevelObject(TG_LevelObject levelObject)
    {
        levelObject.isDead = true;
        if (levelObject.isInteractable || levelObject.IsDestructable)
            levelObjectInteractableList.Remove(levelObject);
        if (levelObject.isAnimated)
            levelObjectAnimatedList.Remove(levelObject);
        levelObjectPlayerInteractableList.Remove(levelObject);

        Destroy(levelObject.gameObject);
    }
    /// <summary>
    /// Does nothing for objects that cannot be destroyed. The explosion point moves
    /// TILE_SIZE*(n-1)/n from the object's position on each axis, so for an object one tile wide or
    /// high there is no offset on that axis. Debris sprites fall back to the defaults when the
    /// object's arrays are null or empty.
    /// </summary>
    public void DestroyLevelObject(TG_LevelObject levelObject, string damageFrom)
    {
        if (levelObject.IsDestructable)
        {
            float posX = levelObject.gameObject.transform.position.x + TG_Static.TILE_SIZE_X * (levelObject.data.layout.width - 1) / levelObject.data.layout.width;
            float posY = levelObject.gameObject.transform.position.y + TG_Static.TILE_SIZE_Y * (levelObject.data.layout.height - 1) / levelObject.data.layout.height;
            Vector3 explosionSpawnPos = new Vector3(posX, posY);

            Sprite[] flyingDebrisSprite;
            if (levelObject.destructableData.flyingDebrisSprite == null || levelObject.destructableData.flyingDebrisSprite.Length == 0)
                flyingDebrisSprite = TG_Static.defaultFlyingDebrisSprites;
            else flyingDebrisSprite = levelObject.destructableData.flyingDebrisSprite;

            Sprite[] groundDebrisSprite;
            if (levelObject.destructableData.groundDebrisSprite == null || levelObject.destructableData.groundDebrisSprite.Length == 0)
                groundDebrisSprite = TG_Static.defaultGroundDebrisSprites;
            else groundDebrisSprite = levelObject.destructableData.groundDebrisSprite;

            TG_GameManager.Instance.coinManager.DropCoins(levelObject.transform.position, levelObject.destructableData.Coin);

            TG_GameManager.Instance.bulletManager.SpawnExplosion(damageFrom, 0, 0, explosionSpawnPos, false, false, 0, false);

            TG_GameManager.Instance.bulletManager.SpawnFlyingDebris(explosionSpawnPos, flyingDebrisSprite, levelObject.destructableData.debrisLifetime, 5, TG_BulletController.Type.Debris, true, false);
            TG_GameManager.Instance.mapManager.SpawnGroundDebris(levelObject.transform.position, levelObject.data.layout.width, levelObject.data.layout.height, groundDebrisSprite);

            // DropList must not be null. When it has entries, one is picked uniformly (the integer
            // Random.Range excludes the upper bound) and spawned at the destroyed object's
            // position, which also blocks that drop's layout tiles.
            TG_LevelObjectData2[] dropList = levelObject.destructableData.DropList;
            int dropListCount = dropList.Length;
            if (dropListCount > 0)
            {
                CreateLevelObject(dropList[UnityEngine.Random.Range(0, dropListCount)], levelObject.transform.position);
            }

            string key;
            float progressGain = 1;

            // Progress is counted twice: once under the object's tag and once under an empty key
            // that acts as a total across all tags.
            key = TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.DESTROY_LEVELOBJECT, levelObject.data.levelObjectTag.ToString());
            TG_Static.gameData.AddGameStatisticProgress(key, progressGain);
            key = TG_GameStatisticData.ConvertToKey(TG_GameStatisticType.DESTROY_LEVELOBJECT, string.Empty);
            TG_Static.gameData.AddGameStatisticProgress(key, progressGain);

            RemoveLevelObject(levelObject);
        }
    }
    /// <summary>
    /// Unlike DestroyLevelObject, only null arrays are swapped for the defaults. An empty array is
    /// passed through, and SpawnGroundDebris then keeps the prefab's own sprite.
    /// </summary>
    public void SpawnDebrisWall (Vector3 explosionSpawnPos, string damageFrom = "", int width = 1, int height = 1, Sprite[] flyingDebrisSprite=null, Sprite[] groundDebrisSprite=null)
    {
        Sprite[] tempFlyingDebrisSprite;
        if (flyingDebrisSprite == null)
            tempFlyingDebrisSprite = TG_Static.defaultFlyingDebrisSprites;
        else tempFlyingDebrisSprite = flyingDebrisSprite;

        Sprite[] tempGrooundDebrisSprite;
        if (groundDebrisSprite == null)
            tempGrooundDebrisSprite = TG_Static.defaultGroundDebrisSprites;
        else tempGrooundDebrisSprite = groundDebrisSprite;

        TG_GameManager.Instance.bulletManager.SpawnExplosion(damageFrom, 0, 0, explosionSpawnPos, false, false, 0, false);
        TG_GameManager.Instance.bulletManager.SpawnFlyingDebris(explosionSpawnPos, tempFlyingDebrisSprite, 5f, 5, TG_BulletController.Type.Debris);
        TG_GameManager.Instance.mapManager.SpawnGroundDebris(explosionSpawnPos, width, height, tempGrooundDebrisSprite);
    }
    /// <summary>
    /// Spawns one piece per tile of a width by height block, starting at debrisPosition, with each
    /// piece jittered by up to TILE_SIZE_6 on each axis. Pieces are parented to this component's
    /// object, not mapHolder. Sorting uses the final jittered y, so lower pieces draw in front.
    /// </summary>
    public void SpawnGroundDebris(Vector3 debrisPosition, int width, int height, Sprite[] debrisSprites = null)
    {
        int y = 0, x = 0;
        float posX = 0, posY = 0;

        for (y = 0; y < height; y++)
        {
            for (x = 0; x < width; x++)
            {
                posX = debrisPosition.x + (TG_Static.TILE_SIZE_X * x) + UnityEngine.Random.Range(-TG_Static.TILE_SIZE_6, TG_Static.TILE_SIZE_6);
                posY = debrisPosition.y + (TG_Static.TILE_SIZE_Y * y) + UnityEngine.Random.Range(-TG_Static.TILE_SIZE_6, TG_Static.TILE_SIZE_6);
                Vector3 pos = new Vector3(posX, posY, 0);

                GameObject go = Instantiate(debrisPrefab, pos, Quaternion.identity, this.transform);
                go.GetComponent<SpriteRenderer>().sortingOrder = ConvertPosYToZIndex(posY);

                if (debrisSprites != null && debrisSprites.Length > 0)
                {
                    int index = Random.Range(0, debrisSprites.Length);
                    go.GetComponent<SpriteRenderer>().sprite = debrisSprites[index];
                }
            }
        }
    }    
    #endregion

    #region Misc Methods
    /// <summary>
    /// Lower positions get higher sorting values, so they draw on top: y 1.25 gives -1250 and y
    /// -0.5 gives 500. The cast cuts toward zero, so -1.5 becomes -1.
    /// </summary>
    public static int ConvertPosYToZIndex(float posY)
    {
        return (int)(posY * -1000);
    }

    /// <summary>
    /// Picks the character's own area if one exists, otherwise the public area, and returns a new
    /// list holding only the points that are passable right now. The list is filled from the end,
    /// so its order is reversed, and callers may change it freely.
    /// </summary>
    public List<Vector3> GetWaypointsInTilePos (string characterName)
    {
        List<Vector3> waypoints;
        if (humanAreaDict.ContainsKey(characterName))
        {
            waypoints = TG_GameManager.Instance.mapManager.humanAreaDict[characterName];
        }
        else
        {
            waypoints = TG_GameManager.Instance.mapManager.humanPublicArea;
        }

        List<Vector3> copy = new List<Vector3>();
        Vector3 pos;
        for (int i=waypoints.Count-1; i >= 0; i--)
        {
            pos = waypoints[i];
            if (!CheckIfTilePosIsUnpassable(pos)) copy.Add(pos);
        }

        return copy;
    }
    #endregion

    #region Update Methods
    /// <summary>
    /// Iterating from the end keeps the loop valid if an object removes itself from the animated
    /// list during its own update. The deferred rescan runs after the animations.
    /// </summary>
    public void UpdateDefault(float elapsedTime)
    {        
        for (int i = levelObjectAnimatedList.Count - 1; i >= 0; i--)
            levelObjectAnimatedList[i].UpdateDefault(elapsedTime);
        
        if (needToRefreshAStar)
        {
            RefreshAstar();
        }
    }
    #endregion

    #region Utility
    public void RemoveLevelObjectFromAnimatedList (TG_LevelObject levelObject)
    {
        if (levelObjectAnimatedList.Contains(levelObject))
            levelObjectAnimatedList.Remove(levelObject);
    }

    /// <summary>
    /// The Contains check keeps an object from being listed twice, which would update it twice per
    /// tick.
    /// </summary>
    public void AddLevelObjectToAnimatedList (TG_LevelObject levelObject)
    {
        if (levelObjectAnimatedList.Contains(levelObject) == false)
            levelObjectAnimatedList.Add(levelObject);
    }

    /// <summary>
    /// Has no bounds check, so coordinates outside the map throw. Every call bumps the map version,
    /// even when the value does not change.
    /// </summary>
    public void SetMapUnPassableTile (int x, int y, bool isUnPassable)
    {
        mapUnPassableTile[y, x] = isUnPassable;
        _mapVersion++;
    }
    /// <summary>
    /// Rounds each axis to the nearest whole tile. Mathf.Round sends halves to the even number, so
    /// 2.5 tile widths gives 2 and 3.5 gives 4.
    /// </summary>
    public static Vector2 ConvertMapPosToTilePos (Vector3 pos)
    {
        return new Vector2(Mathf.Round(pos.x / TG_Static.TILE_SIZE_X), Mathf.Round(pos.y / TG_Static.TILE_SIZE_Y));
    }

    /// <summary>
    /// Missing map data and any position off the map both count as blocked. The bounds check uses
    /// floats before the int cast, so an x of 9.5 with width 10 passes and reads column 9.
    /// </summary>
    public bool CheckIfTilePosIsUnpassable (Vector2 tilePos)
    {
        if (mapData == null
            || tilePos.x < 0
            || tilePos.x >= mapWidth
            || tilePos.y < 0
            || tilePos.y >= mapHeight)
        {
            return true;
        }
        else return mapUnPassableTile[(int)tilePos.y, (int)tilePos.x];
    }
    #endregion

    #region Map Highligher
    /// <summary>
    /// Snaps a world position to its nearest tile and returns that tile's world position, reporting
    /// through the out value whether the tile is open.
    /// </summary>
    public Vector3 GetNearestTilePosition (Vector3 currentPosition, out bool isPassable)
    {
        Vector2 tilePos = ConvertMapPosToTilePos(currentPosition);
        isPassable = !CheckIfTilePosIsUnpassable(tilePos);
        Vector3 spawnPos = new Vector3(tilePos.x * TG_Static.TILE_SIZE_X, tilePos.y * TG_Static.TILE_SIZE_Y);
        return spawnPos;
    }

    /// <summary>
    /// The snapped position is returned even when the tile is blocked and the highlighter is
    /// hidden, so the caller must check passability itself.
    /// </summary>
    public void HighLightMap(Vector3 currentPosition, out Vector3 spawnPos)
    {
        bool isPassable;
        spawnPos = GetNearestTilePosition(currentPosition, out isPassable);

        if (isPassable)
        {
            SetMapHiglitherVisibility(true);
            mapHighligtherGo.transform.position = spawnPos;
        }
        else
        {
            SetMapHiglitherVisibility(false);
        }
    }

    /// <summary>
    /// Calls SetActive only when the state actually changes.
    /// </summary>
    public void SetMapHiglitherVisibility(bool isVisible)
    {
        if (isVisible)
        {
            if (!mapHighligtherGo.activeSelf)
            {
                mapHighligtherGo.SetActive(true);
            }
        }
        else
        {
            if (mapHighligtherGo.activeSelf)
            {
                mapHighligtherGo.SetActive(false);
            }
        }
    }
    #endregion

    #region Interactable Icon
    /// <summary>
    /// The icon is parented to the target, placed yOffSet above it, and moved to local z -1 so that
    /// it sits in front of the target.
    /// </summary>
    public GameObject SpawnLevelObjectInteractableIcon(GameObject targetObject, float yOffSet, Sprite iconBackgroundSprite)
    {
        GameObject go = Instantiate(iconPrefab, targetObject.transform);
        go.GetComponent<TG_InteractableIconManager>().ChangeBackgroundImage(iconBackgroundSprite);
        go.transform.localPosition = new Vector3(0, yOffSet, -1f);
        return go;
    }

    /// <summary>
    /// Applies the flag to every player interaction of every object in the player-interactable
    /// list.
    /// </summary>
    public void UpdateLevelObjectsInteractableIconVisibility(bool visibility)
    {
        TG_LevelObject levelObject;
        int topMostIteration = levelObjectPlayerInteractableList.Count - 1;

        for (int i = topMostIteration; i >= 0; i--)
        {
            levelObject = levelObjectPlayerInteractableList[i];

            int playerInteractionTopMostIteration = levelObject.playerInteractions.Length - 1;
            for (int j = playerInteractionTopMostIteration; j >= 0; j--)
            {
                levelObject.playerInteractions[j].UpdateLevelObjectInteractableIconVisibility(visibility);
            }
        }
    }
    #endregion

    #region Getter/Setter
    /// <summary>
    /// Read-only counter of blocked-grid changes since the last GenerateMap, so callers can compare
    /// it with a value they saved earlier and rebuild anything that depends on passability.
    /// </summary>
    public int MapVersion { get => _mapVersion; }
    #endregion
}
