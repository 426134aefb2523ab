using UnityEngine;

/// <summary>
/// GUI element.
/// </summary>
public class GUIElement : MonoBehaviour
{
    // Used to set object to padding distance from left or right screen edge
    /// <summary>
    /// The align type left.
    /// </summary>
    private const string ALIGN_LEFT = "left";
    /// <summary>
    /// The align type right.
    /// </summary>
    private const string ALIGN_RIGHT = "right";
    /// <summary>
    /// The align type center.
    /// </summary>
    private const string ALIGN_CENTER = "center";

    /// <summary>
    /// The half width.
    /// </summary>
    private float halfWidth = 0;

    // Align variables
    /// <summary>
    /// The type of the align.
    /// </summary>
    public string alignType;
    /// <summary>
    /// The padding.
    /// </summary>
    public float padding;

    protected MeshFilter meshFilter;

    // Use basic atlas variables
    /// <summary>
    /// The use atlas.
    /// </summary>
    public bool useAtlas = false;

    /// <summary>
    /// The state count.
    /// </summary>
    public int stateCount = 3; //Only active, down and inactive states

    //Size of whole tex
    /// <summary>
    /// The size of the texture.
    /// </summary>
    public int textureSize = 512;

    //Absolute tile width in texture.	For Ex. if width of the image is 128, it means - tileWidth = 128 and atlasSize = 512
    /// <summary>
    /// The width of the tile.
    /// </summary>
    public int tileWidth = 128;

    //Absolute tile height in texture
    /// <summary>
    /// The height of the tile.
    /// </summary>
    public int tileHeight = 128;

    //How many images in one row of atlas
    /// <summary>
    /// The tiles per row.
    /// </summary>
    public int tilesPerRow = 2;

    public int atlasOffsetLeft;

    public int atlasOffsetBottom;

    public bool pixelBorder;

	protected TextureAtlas textureAtlas;



	// Use this for initialization
	private void Start ()
    {
        this.Init();
	}

    private void OnDestroy() {
        textureAtlas = null;
    }

    // align the element
    private void AlignElement()
    {
        if (this.alignType == ALIGN_LEFT)
        {
            this.transform.position = new Vector3(
                -halfWidth+padding, this.transform.position.y, this.transform.position.z);
        }
        else if (this.alignType == ALIGN_RIGHT)
        {
            this.transform.position = new Vector3(
                halfWidth - padding, this.transform.position.y, this.transform.position.z);
        }
        else if (this.alignType == ALIGN_CENTER)
        {
            // no change in position
        }
    }

    private void Update()
    {
	}

    private void Awake()
    {
        MyAwake();
    }

    /// <summary>
    /// Builds the atlas that SetSharedMeshId draws from. With no MeshFilter, textureAtlas stays
    /// null and SetSharedMeshId does nothing.
    /// </summary>
    protected void MyAwake()
    {
        meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            // The base mesh is set before the atlas is built so the atlas tiles come from this
            // object's mesh.
            TextureAtlas.SetBaseMesh(meshFilter.sharedMesh);
            
            if (useAtlas)
            {
                textureAtlas = new TextureAtlas(stateCount, tilesPerRow, tileWidth, tileHeight,
                    textureSize, textureSize, atlasOffsetBottom, atlasOffsetLeft, pixelBorder);
                meshFilter.sharedMesh = textureAtlas.GetMeshForIndex(0);
            }
            else
            {
                // Fallback 2 x 2 atlas of four states for buttons without an atlas, matching the
                // NO_ATLAS_ indices in GUIButton.
                textureAtlas = new TextureAtlas(4, 2, 1, 1, 2, 2, 0, 0, false);
            }
        }
    }

    /// <summary>
    /// Sets the index of the shared mesh.
    /// </summary>
    /// <param name='_id'>
    /// Meshs index
    /// </param>
    protected void SetSharedMeshId(int _id) {
        if (meshFilter != null) {
            meshFilter.sharedMesh = textureAtlas.GetMeshForIndex(_id);
        }
    }

    protected virtual void Init()
    {
        // Alignment needs GUIBase to exist by the time Init runs.
        this.halfWidth = GUIBase.getGUIBase().halfWidth;
        this.AlignElement();
        
    }
}
