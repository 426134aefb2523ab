/*
 * Renders digits and a few symbols from a glyph atlas (4 by 4 tiles by default) and builds
 * TextFields. GetInstance finds the component on ScriptContainer. On its first call it builds the
 * atlas by splitting the white material's texture into m_hCount × m_vCount tiles. Tiles 0–9 hold
 * the digits and 10–15 the symbols, and TextField asks here for each glyph's mesh and material.
 */
using UnityEngine;

public class TextCreator : MonoBehaviour {

    private static TextCreator instance = null;

    public GameObject m_textPrefab;

    public Material m_whiteMaterial;
    public Material m_greenMaterial;
    public Material m_redMaterial;

    private TextureAtlas m_textureAtlas;
    public int m_hCount = 4;
    public int m_vCount = 4;

    public float m_size = 10;
    public float m_spacing = 0.6f;

    // Use this for initialization
    public void Start () {
        // Start registers the prefab's mesh as the atlas base mesh; problems are only logged.
        if (m_textPrefab != null)
        {
            MeshFilter meshFilter = m_textPrefab.GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                TextureAtlas.SetBaseMesh(meshFilter.sharedMesh);
            }
            else
            {
                Debug.LogError("Textprefab has no Meshfilter!");
            }
        }
        else
        {
            Debug.LogError("Textcreator has no Textprefab!");
        }
	}

    public void Update()
    {

    }

    /// <summary>
    /// The accepted set matches the symbol glyphs of GetCharIndex.
    /// </summary>
    public bool IsValidChar(char _char)
    {
        // Digits and space are not in this set, although TextField renders digits.
        return _char == '!' || _char == '/' || _char == '?' || _char == '-' || _char == '#' || _char == '%';
    }

    public int GetDigitIndex(int _digit)
    {
        // Wraps to one digit: 13 gives 3.
        return _digit % 10;
    }

    public int GetCharIndex(char _char)
    {
        switch (_char)
        {
            case '!': return 10;
            case '/': return 11;
            case '?': return 12;
            case '-': return 13;
            case '#': return 14;
            case '%': return 15;
            // -1 marks a character with no glyph, and TextField leaves no object there.
            default: return -1;
        }
    }

    public Vector2[] GetUVs(int _index)
    {
        Vector2 offset = m_textureAtlas.GetTileOffset(_index);
        Vector2 tiling = m_textureAtlas.GetTextureTileing();

        // Corners in order: offset, offset up one tile, offset across and up, offset across;
        // together they span exactly one tile.
        return new Vector2[] {new Vector2(offset.x         , offset.y          ),
                              new Vector2(offset.x         , offset.y + tiling.y),
	                          new Vector2(offset.x + tiling.x, offset.y + tiling.y),
          	                  new Vector2(offset.x + tiling.x, offset.y          )};
    }

    public Mesh GetMesh(int _index)
    {
        return m_textureAtlas.GetMeshForIndex(_index);
    }

    public TextField CreateTexField(Transform _parent, string _text)
    {
        // Fields use the inspector size and spacing, centred both ways.
        return new TextField(_parent, _text, m_textPrefab, m_size, m_spacing, HAlignment.Center, VAlignment.Center);
    }

    public Material GetMaterial(FontType _type)
    {
        switch (_type)
        {
            case FontType.White: return m_whiteMaterial;
            case FontType.Red: return m_redMaterial;
            case FontType.Green: return m_greenMaterial;
            // Unknown font types get no material.
            default: return null;
        }
    }

    public static TextCreator GetInstance()
    {
        if(instance == null)
        {
            instance = (TextCreator)GameObject.Find("ScriptContainer").GetComponent(typeof(TextCreator));

            // With a 512×512 texture and the default 4 by 4 grid, tiles are 128×128. The white
            // material must be assigned before the first call.
            instance.m_textureAtlas = new TextureAtlas(instance.m_hCount * instance.m_vCount, instance.m_hCount,
                instance.m_whiteMaterial.mainTexture.width / instance.m_hCount, instance.m_whiteMaterial.mainTexture.height / instance.m_vCount,
                instance.m_whiteMaterial.mainTexture.width, instance.m_whiteMaterial.mainTexture.height, 0, 0, false);
        }

        return instance;
    }
}
