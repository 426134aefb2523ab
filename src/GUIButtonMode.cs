using UnityEngine;

/// <summary>
/// GUI button mode.
/// </summary>
public class GUIButtonMode : GUIButton
{
    /// <summary>
    /// The background.
    /// </summary>
    public UnityEngine.GameObject background;

    // Use this for initialization

    void Start () {
        Init();
	}

    private void Awake()
    {
        MyAwake();
        this.Enable();
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// My awake.
    /// </summary>
    protected new void MyAwake()
    {
        // Uses the mesh of the separate background object instead of this object, so the state
        // tiles change on the background.
        meshFilter = background.gameObject.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            if (useAtlas)
            {
                // Unlike GUIElement.MyAwake, the base mesh is set only when an atlas is used, and
                // no fallback atlas is built; without an atlas, SetSharedMeshId would have no
                // atlas to read from.
                TextureAtlas.SetBaseMesh(meshFilter.sharedMesh);
                textureAtlas = new TextureAtlas(stateCount, tilesPerRow, tileWidth, tileHeight,
                    textureSize, textureSize, atlasOffsetBottom, atlasOffsetLeft, pixelBorder);
                meshFilter.sharedMesh = textureAtlas.GetMeshForIndex(0);
            }
        }
    }
}
