/*
 * Paints lasting blood splatters onto one map-sized texture, shown by a child SpriteRenderer.
 * Splatter stamps are built ahead of time from the human and zombie blood sprites as flat pixel
 * lists, and human stamps are recoloured to the chosen blood colour. UpdateBloodEffect polls the
 * registered particle systems, converts each particle's world position to texture pixels and
 * copies in a random stamp for its tag. InitEffectSystem must run before UpdateBloodEffect,
 * because it creates the texture and sprite that stamping reads. Start must have built the stamp
 * lists before any particle is stamped.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_BloodEffect : MonoBehaviour
{
    /// <summary>
    /// Applied to the blood layer renderer by InitEffectSystem.
    /// </summary>
    [SerializeField] Material bloodMaterial;
    [SerializeField] Sprite[] humanBloodSprites;
    [SerializeField] Sprite[] zombieBloddSprites;

    /// <summary>
    /// Stamp lists rebuilt by GenerateNewBloodColorData. GetRandomBloodSplater indexes into them,
    /// so each list needs at least one entry before stamping starts.
    /// </summary>
    [SerializeField] List<ColorData> savedHumanBloodColor = new List<ColorData>();
    [SerializeField] List<ColorData> savedZombieBloodColor = new List<ColorData>();

    /// <summary>
    /// Particle systems registered through CollectParticleSystem and scanned on each
    /// UpdateBloodEffect call.
    /// </summary>
    [SerializeField] List<ParticleData> particleData = new List<ParticleData>();

    GameObject bloodRendererGO;
    SpriteRenderer bloodRenderer;

    /// <summary>
    /// Map-sized paint target created in InitEffectSystem. After the first fill, nothing in this
    /// class clears it, so every splatter written stays.
    /// </summary>
    Texture2D bloodLayerTexture;
    Sprite bloodLayerSprite;

    /// <summary>
    /// Current blood colour read from settings. GenerateNewBloodColorData sets it, and it tints
    /// human stamps and the start colour of human particle systems.
    /// </summary>
    Color humanColor;
    private void Awake()
    {
        // Builds the child renderer at this object's origin; InitEffectSystem later moves it so
        // the texture covers the map.
        bloodRendererGO = new GameObject("BloodRender");
        bloodRendererGO.AddComponent<SpriteRenderer>();
        bloodRendererGO.transform.SetParent(transform);
        bloodRendererGO.transform.localPosition = Vector3.zero;

        bloodRenderer = bloodRendererGO.GetComponent<SpriteRenderer>();

        // Applies the saved blood-visibility setting at once, before any blood texture exists.
        ToggleBloodEffect(TG_Static.bloodEffect);
    }

    void Start()
    {
        GenerateNewBloodColorData();
    }

    /// <summary>
    /// Reads the colour at the saved index of the settings list, then rebuilds both stamp lists.
    /// Call it again after the colour setting changes so that human stamps pick up the new colour.
    /// Human particle systems that are already registered keep the start colour they were given.
    /// </summary>
    public void GenerateNewBloodColorData()
    {
        humanColor = TG_SettingMenu.avaiableBloodColorList[TG_Static.bloodColorIndex];
        savedHumanBloodColor.Clear();
        savedZombieBloodColor.Clear();
        GenerateColorData(humanBloodSprites, ref savedHumanBloodColor, true);
        GenerateColorData(zombieBloddSprites, ref savedZombieBloodColor);
    }

    /// <summary>
    /// Shows or hides the whole blood layer only through the renderer's alpha, so the painted
    /// texture is left untouched and the RGB part is the same in both cases.
    /// </summary>
    public void ToggleBloodEffect(bool showBlood)
    {
        float alpha = 255f;
        if (!showBlood)
            alpha = 0f;

        bloodRenderer.color = new Color(255, 255, 255, alpha);
    }

    /// <summary>
    /// Sizes the texture as the map's real size times PIXELS_PER_UNIT, rounded. Calling this again
    /// replaces the texture, which discards earlier splatters.
    /// </summary>
    public void InitEffectSystem()
    {
        //init sprite and texture render
        int texHeight = Mathf.RoundToInt(TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapRealHeight * TG_Static.PIXELS_PER_UNIT);
        int texWidth = Mathf.RoundToInt(TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapRealWidth * TG_Static.PIXELS_PER_UNIT);
        bloodLayerTexture = new Texture2D(texWidth, texHeight, TextureFormat.ARGB32, false);
        bloodLayerTexture.filterMode = FilterMode.Point;
        bloodLayerTexture.wrapMode = TextureWrapMode.Clamp;

        // Every texel starts as black with alpha 0.01.
        Color[] resetColorArray = new Color[bloodLayerTexture.width * bloodLayerTexture.height];
        for (int i = 0; i < resetColorArray.Length; i++)
        {
            resetColorArray[i] = new Color(0, 0, 0, 0.01f);
        }

        bloodLayerTexture.SetPixels(resetColorArray);
        bloodLayerTexture.Apply();
        // A zero pivot puts the sprite's origin at its bottom-left corner. UpdateBloodEffect
        // relies on this when it subtracts the renderer position to get texel coordinates.
        bloodLayerSprite = Sprite.Create(bloodLayerTexture, new Rect(0.0f, 0.0f, bloodLayerTexture.width, bloodLayerTexture.height), Vector2.zero, TG_Static.PIXELS_PER_UNIT);
        bloodRenderer.sprite = bloodLayerSprite;
        bloodRenderer.material = bloodMaterial;

        Vector3 currentSpritePos = Vector3.zero;
        // Centre of the tile grid, offset by half a tile. With 10 columns, a TILE_SIZE_X of 1 and
        // a TILE_HALFSIZE of 0.5, this gives x = 4.5.
        currentSpritePos.x = (((float)TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapWidth * 0.5f) * TG_Static.TILE_SIZE_X) - TG_Static.TILE_HALFSIZE;
        currentSpritePos.y = (((float)TG_GenericSingleton<TG_GameManager>.Instance.mapManager.mapHeight * 0.5f) * TG_Static.TILE_SIZE_Y) - TG_Static.TILE_HALFSIZE;

        // Moves the bottom-left pivot back by half the sprite's size so the sprite is centred on
        // that point. In the example above, a sprite 10 units wide ends up at local x = -0.5.
        currentSpritePos += new Vector3(-bloodLayerSprite.bounds.size.x / 2f, -bloodLayerSprite.bounds.size.y / 2f);

        bloodRendererGO.transform.localPosition = currentSpritePos;
    }

    /// <summary>
    /// Flattens the rectangle of each sprite in its atlas texture into one ColorData. It walks
    /// columns in the outer loop and rows in the inner loop, so the colour at column c, row r sits
    /// at index c * height + r. A 4 by 3 sprite gives 12 colours, with (1, 2) at index 5. GetPixel
    /// needs a readable texture, and the ref list is replaced, not appended to.
    /// </summary>
    void GenerateColorData(Sprite[] sprites, ref List<ColorData> colorData, bool changeBloodColor = false)
    {
        colorData = new List<ColorData>();

        for (int i = 0; i < sprites.Length; i++)
        {
            Sprite sprite = sprites[i];
            Texture2D spriteTexture = sprite.texture;

            Vector2 originalPosition = sprite.rect.position;
            ColorData data = new ColorData();
            for (int j = (int)originalPosition.x; j < originalPosition.x + (int)sprite.rect.width; j++)
            {
                for (int k = (int)originalPosition.y; k < originalPosition.y + (int)sprite.rect.height; k++)
                {
                    data.width = (int)sprite.rect.width;
                    data.height = (int)sprite.rect.height;

                    Color pixel = spriteTexture.GetPixel(j, k);
                    // Human stamps keep each texel's alpha but take the RGB of the chosen blood
                    // colour, so the sprite's shape survives recolouring.
                    if (changeBloodColor)
                    {
                        var alpha = pixel.a;
                        pixel = humanColor;
                        pixel.a = alpha;
                    }

                    data.colors.Add(pixel);
                }
            }
            colorData.Add(data);
        }
    }

    /// <summary>
    /// Registers a particle system for stamping. Its read buffer is sized to the system's maximum
    /// particle count so that GetParticles can fill it in one call.
    /// </summary>
    public void CollectParticleSystem(string name, string tag, ParticleSystem particle)
    {
        var particleColorData = new ParticleData();
        particleColorData.humanName = name;
        particleColorData.tag = tag;
        particleColorData.particleSystem = particle;
        particleColorData.particles = new ParticleSystem.Particle[particle.main.maxParticles];

        // Only systems tagged "human" are tinted; other systems keep their own start colour.
        if (tag == "human")
        {
            particleColorData.particleSystem.startColor = humanColor;
        }

        if (!particleData.Contains(particleColorData))
            particleData.Add(particleColorData);
    }

    /// <summary>
    /// Removes only the first entry whose humanName matches; if none matches, nothing happens.
    /// </summary>
    public void RemoveParticle(string name)
    {
        for (int i = 0; i < particleData.Count; i++)
        {
            if (particleData[i].humanName == name)
            {
                particleData.Remove(particleData[i]);
                break;
            }
        }
    }

    /// <summary>
    /// For each registered system that is playing, stamps one splatter per particle whose z is not
    /// negative, uploads the texture and deactivates the system's GameObject. The count is read
    /// once, so the list must not change while the loop runs.
    /// </summary>
    public void UpdateBloodEffect()
    {
        int _particleDataCount = particleData.Count;

        for (int i = 0; i < _particleDataCount; ++i)
        {
            if (particleData[i].particleSystem.isPlaying)
            {
                int particlesCount = particleData[i].particleSystem.GetParticles(particleData[i].particles);

                for (int j = 0; j < particlesCount; j++)
                {
                    if (particleData[i].particles[j].position.z < 0)
                        continue;

                    // World offset from the texture's bottom-left corner, scaled to texels. A
                    // particle 1.5 units to the right of it, at 100 pixels per unit, lands at
                    // texel x 150.
                    Vector3 currentPos = (particleData[i].particles[j].position - bloodRendererGO.transform.position) * bloodLayerSprite.pixelsPerUnit;
                    int bloodPixelX = Mathf.FloorToInt(currentPos.x);
                    int bloodPixelY = Mathf.FloorToInt(currentPos.y);

                    ColorData currentColorData = GetRandomBloodSplater(particleData[i].tag);

                    // Centres the stamp on the particle's texel.
                    int startX = bloodPixelX - currentColorData.width / 2;
                    int startY = bloodPixelY - currentColorData.height / 2;

                    int endX = startX + currentColorData.width;
                    int endY = startY + currentColorData.height;

                    int maxWidth = bloodLayerTexture.width;
                    int maxHeight = bloodLayerTexture.height;

                    // A stamp that sticks out is slid back inside at full size, not cropped. With
                    // a texture 100 texels wide, an 8-wide stamp centred at x 2 starts at -2 and
                    // becomes 0..8. One centred at x 98 spans 94..102 and becomes 92..100.
                    if (startX < 0 || startY < 0 || endX < 0 || endY < 0)
                    {
                        endX -= Mathf.Min(startX, 0);
                        endY -= Mathf.Min(startY, 0);

                        startX = Mathf.Max(startX, 0);
                        startY = Mathf.Max(startY, 0);
                    }
                    if (startX > maxWidth || startY > maxHeight || endX > maxWidth || endY > maxHeight)
                    {
                        startX -= Mathf.Max(endX - maxWidth, 0);
                        startY -= Mathf.Max(endY - maxHeight, 0);

                        endX -= Mathf.Max(endX - maxWidth, 0);
                        endY -= Mathf.Max(endY - maxHeight, 0);
                    }

                    // Walks the target rectangle in the same column-major order GenerateColorData
                    // used, so pixelIndex - 1 lines up with the stored colour. The bound check
                    // stops reads past the list if the rectangle is larger than the stamp.
                    var pixelIndex = 0;
                    for (int c = startX; c < endX; c++)
                    {
                        for (int r = startY; r < endY; r++)
                        {
                            pixelIndex++;
                            if (pixelIndex <= currentColorData.colors.Count)
                            {
                                Color pixel = currentColorData.colors[pixelIndex - 1];
                                // Only fully opaque stamp texels are written, so soft edges and
                                // empty areas leave earlier blood visible.
                                if (pixel.a >= 1)
                                {
                                    bloodLayerTexture.SetPixel(c, r, pixel);
                                }
                            }
                        }
                    }

                    // Uploads the texture after every stamped particle, not once per frame.
                    bloodLayerTexture.Apply();
                    particleData[i].particleSystem.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Picks a random stamp for "human" or "zombie"; any other tag gets the first human stamp.
    /// Random.Range with int arguments excludes the upper bound, and an empty list makes the
    /// indexer throw.
    /// </summary>
    ColorData GetRandomBloodSplater(string tag)
    {
        int randomIndex = 0;
        if (tag == "human")
        {
            randomIndex = UnityEngine.Random.Range(0, savedHumanBloodColor.Count);
            return savedHumanBloodColor[randomIndex];
        }
        else if (tag == "zombie")
        {
            randomIndex = UnityEngine.Random.Range(0, savedZombieBloodColor.Count);
            return savedZombieBloodColor[randomIndex];
        }

        return savedHumanBloodColor[randomIndex];
    }

    [System.Serializable]
    public class ColorData
    {
        /// <summary>
        /// Stamp size plus its width * height colours in column-major order.
        /// </summary>
        public int width;
        public int height;
        public List<Color> colors = new List<Color>();
    }

    [System.Serializable]
    public class ParticleData
    {
        /// <summary>
        /// Key that RemoveParticle matches against.
        /// </summary>
        public string humanName;
        public string tag;
        public ParticleSystem particleSystem;
        public ParticleSystem.Particle[] particles;
    }
}
