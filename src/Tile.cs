/*
 * Draws one board cell from child quads instantiated from prefabs, whose meshes are swapped to
 * show texture-atlas tiles. Awake precomputes quad offsets and grid size from the prefab scales;
 * SetMultipatchMode or SetMaterial rebuild the quads through GenerateGeometry, and
 * SetMultiPatchTileID or SetSinglePatchTileID pick the atlas meshes they show. The patch mode
 * fixes how many children exist and in which order, and the tile-ID methods index m_displays by
 * that order, so geometry has to exist before IDs are set. SetPosition places the tile on the grid
 * with z falling by 0.1 per column and row.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile : MonoBehaviour {
	
	public GameObject smallPrefab = null;
	
	public GameObject bigPrefab = null;
	
	public GameObject bigCastlePrefab = null;
	
	public GameObject reachPointPrefab = null;
	
	public GameObject inFrontOfWhiteCastlePrefab = null;
	public GameObject inFrontOfBlackCastlePrefab = null;
	
	public ParticleSystem materialChangeEffect = null;
	
	/// <summary>
	/// Indices 0 to 3 name both the quadrant offsets in m_translations and the quads' positions in
	/// m_displays, because GenerateGeometry adds the quads in this same order.
	/// </summary>
	public const int BottomLeft = 0; // bottom left
	public const int BottomRight = 1; // bottom right
	public const int TopLeft = 2; // top left
	public const int TopRight = 3; // top right
	public const int SinglePatch = 4;

    /// <summary>
    /// Castle offsets share m_translations with the quadrant ones, which is why that array has nine
    /// slots.
    /// </summary>
    public const int CastleBottomLeft = 5;
    public const int CastleBottomRight = 6;
    public const int CastleTopLeft = 7;
    public const int CastleTopRight = 8;
	
	public const float Z_FACTOR = -0.1f;
	
	public enum PatchMode
	{
		SinglePatch,
		MultiPatch,
		Castle,
        Street,
        ReachPoint,
		InFrontOfWhiteCastle,
		InFrontOfBlackCastle
	}
	
	PatchMode m_patchMode = PatchMode.SinglePatch;
	
	List<GameObject> m_displays = null;
	
	Vector3[] m_translations = null;
	
	float m_gridHeight = 0;
	float m_gridWidth = 0;

    public bool useNewSingleTileMechanic = true;
	
	int m_col = -1;
	int m_row = -1;
	
	/// <summary>
	/// False until the first GenerateGeometry, so SetMultipatchMode builds once even when asked for
	/// the default mode.
	/// </summary>
	bool m_isGeometryCreated = false;
	
	public enum Type
	{
		Empty,
		Player1,
		Player2,
		Grass,
		Stone,
		Roses,
		Candy,
		Wheat,
		Water,
		Border,
		PointToReach,
	}
	
	Type m_type = Type.Empty;
		
	TextureAtlas m_textureAtlas = null;
	
	Material m_sharedMaterial = null;
	
	SharedMaterialManager m_materialManager = null;
	
	// Use this for initialization
	void Awake () {
		// Requires a scene object named ScriptContainer carrying a SharedMaterialManager; every
		// later step in Awake uses it.
		m_materialManager = GameObject.Find("ScriptContainer").GetComponent<SharedMaterialManager>();
		
		// just default here but should be set outside script
		m_patchMode = PatchMode.SinglePatch;
		m_isGeometryCreated = false;
		m_displays = new List<GameObject>();
		
		m_type = Type.Empty;
		m_textureAtlas = m_materialManager.GetTileTextureAtlas(m_type, PatchMode.MultiPatch);
		m_sharedMaterial = m_materialManager.GetTileMaterial();

		m_translations = new Vector3[9];
		// With a small prefab scaled 1 by 1, x and y are 0.5, giving quad centres (0.5, 0.5),
		// (1.5, 0.5), (0.5, 1.5) and (1.5, 1.5), one per quadrant of a 2 by 2 cell.
		float x = smallPrefab.transform.localScale.x / 2.0f;
		float y = smallPrefab.transform.localScale.y / 2.0f;
		
		m_translations[BottomLeft] = new Vector3(x,y,0.0f);
		m_translations[BottomRight] = new Vector3(3.0f * x,y,0.0f);
		m_translations[TopLeft] = new Vector3(x,3.0f * y,0.0f);
		m_translations[TopRight] = new Vector3(3.0f * x,3.0f * y,0.0f);
		m_translations[SinglePatch] = new Vector3(bigPrefab.transform.localScale.x / 2.0f,bigPrefab.transform.localScale.y / 2.0f);
        // Castle quads sit one half-height above the plain quadrants, and the top pair also gets z
        // 0.05.
        m_translations[CastleBottomLeft] = new Vector3(x, 2.0f * y, 0.0f);
        m_translations[CastleBottomRight] = new Vector3(3.0f * x, 2.0f * y, 0.0f);
        m_translations[CastleTopLeft] = new Vector3(x, 4.0f * y, 0.05f);
        m_translations[CastleTopRight] = new Vector3(3.0f * x, 4.0f * y, 0.05f);
		
		// A grid cell is as wide as the big prefab but only twice the small prefab's height; the
		// big prefab's extra height is what GetOverlapHeight reports.
		m_gridWidth = bigPrefab.transform.localScale.x;
		m_gridHeight = smallPrefab.transform.localScale.y * 2;
		
		MeshFilter meshFilter = smallPrefab.GetComponent<MeshFilter>();
		TextureAtlas.SetBaseMesh(meshFilter.sharedMesh);
	}
	
	// Use this for initialization
	void Start () {
	}
		
	// Update is called once per frame
	void Update () {
	}

	public void SetMultipatchMode(PatchMode _patchMode)
	{
        if (_patchMode == PatchMode.ReachPoint) {
            Debug.Log("ReachPoint");
        }
		// Rebuilds only on a real mode change or before the first build, so repeated calls with
		// the same mode keep the existing quads.
		if(m_patchMode != _patchMode || m_isGeometryCreated == false) {
			m_patchMode = _patchMode;
			m_textureAtlas = m_materialManager.GetTileTextureAtlas(m_type, m_patchMode);
			GenerateGeometry();
		}
	}	
	
	void GenerateGeometry()
	{
		// Old quads are destroyed and the list cleared so m_displays afterwards holds only the
		// quads of the current mode.
		foreach(GameObject display in m_displays) {
			Destroy(display);
		}
		
		m_displays.Clear();
		
		Vector3 t_pos = gameObject.transform.position;
		Quaternion t_rot = gameObject.transform.localRotation;
		
		if(m_patchMode == PatchMode.MultiPatch || m_patchMode == PatchMode.Street) {
			GameObject display = (GameObject)Instantiate(smallPrefab, m_translations[BottomLeft] + t_pos, t_rot);
			m_displays.Add(display);		
			
			display = (GameObject)Instantiate(smallPrefab, m_translations[BottomRight] + t_pos, t_rot);
			m_displays.Add(display);		
			
			display = (GameObject)Instantiate(smallPrefab, m_translations[TopLeft] + t_pos, t_rot);
			m_displays.Add(display);		
			
			display = (GameObject)Instantiate(smallPrefab, m_translations[TopRight] + t_pos, t_rot);
			m_displays.Add(display);		
		}
		else if(m_patchMode == PatchMode.SinglePatch) {
			GameObject display = (GameObject)Instantiate(bigPrefab, m_translations[SinglePatch] + t_pos, t_rot);
			m_displays.Add(display);
            if (useNewSingleTileMechanic) {
                // The second quad sits at twice the BottomLeft offset, shifted by (-0.1, -0.1,
                // 0.1) and scaled to twice the small size plus 0.2; as m_displays[1] it is the
                // background quad that SetSinglePatchTileID fills.
                display = (GameObject)Instantiate(bigPrefab, ((m_translations[BottomLeft] *2.0f) + t_pos) + new Vector3(Z_FACTOR, Z_FACTOR, 0.1f), t_rot);
                m_displays.Add(display);
                m_displays[1].transform.localScale = new Vector3(smallPrefab.transform.localScale.x * 2.0f + 0.2f, smallPrefab.transform.localScale.y * 2.0f + 0.2f, 1.0f);
            }
		}
		else if(m_patchMode == PatchMode.Castle) {			
			GameObject display = (GameObject)Instantiate(bigCastlePrefab, m_translations[CastleBottomLeft] + t_pos, t_rot);
			m_displays.Add(display);		
			
			display = (GameObject)Instantiate(bigCastlePrefab, m_translations[CastleBottomRight] + t_pos, t_rot);
			m_displays.Add(display);		
			
			display = (GameObject)Instantiate(bigCastlePrefab, m_translations[CastleTopLeft] + t_pos, t_rot);
			m_displays.Add(display);		
			
			display = (GameObject)Instantiate(bigCastlePrefab, m_translations[CastleTopRight] + t_pos, t_rot);
			m_displays.Add(display);		
		}	
		
		// These overlay prefabs are optional; with a null prefab such a mode ends up with no quads
		// at all.
		if(m_patchMode == PatchMode.ReachPoint) {
			if(reachPointPrefab != null) {
				GameObject dispObj = (GameObject)Instantiate(reachPointPrefab, m_translations[SinglePatch] + t_pos, t_rot);
				m_displays.Add(dispObj);
			}
		}
		else if(m_patchMode == PatchMode.InFrontOfBlackCastle) {
			if(inFrontOfBlackCastlePrefab != null) {
				GameObject dispObj = (GameObject)Instantiate(inFrontOfBlackCastlePrefab, m_translations[SinglePatch] + t_pos, t_rot);
				m_displays.Add(dispObj);
			}			
		}
		else if(m_patchMode == PatchMode.InFrontOfWhiteCastle) {
			if(inFrontOfWhiteCastlePrefab != null) {
				GameObject dispObj = (GameObject)Instantiate(inFrontOfWhiteCastlePrefab, m_translations[SinglePatch] + t_pos, t_rot);
				m_displays.Add(dispObj);
			}				
		}
		
		
		foreach(GameObject display in m_displays) {
			// Overlay modes keep their prefab's own material; all other modes share the manager's
			// tile material.
			if(m_patchMode != PatchMode.ReachPoint && m_patchMode != PatchMode.InFrontOfBlackCastle && m_patchMode != PatchMode.InFrontOfWhiteCastle){
				display.renderer.sharedMaterial = m_sharedMaterial;
			}
			
			display.transform.parent = this.transform;
		}	
		
		m_isGeometryCreated = true;
	}
	
	public void SetPosition(int _col, int _row)
	{		
		m_col = _col;
		m_row = _row;
		
		// Rows run downward: grid width 2, grid height 1, column 2 and row 3 give (4, -4, -0.5);
		// row 0 already sits one row height below the origin.
		Vector3 genTranslation = new Vector3(m_col * m_gridWidth, -1.0f * (m_row * m_gridHeight + m_gridHeight), (_col + _row) * Tile.Z_FACTOR);
		gameObject.transform.localPosition = genTranslation;
	}
	
	public void SetXYZPosition(int _col, int _row, int _zpos)
	{		
		m_col = _col;
		m_row = _row;
		
		// Same grid placement as SetPosition, but z comes from _zpos, so 3 gives -0.3.
		Vector3 genTranslation = new Vector3(m_col * m_gridWidth, -1.0f * (m_row * m_gridHeight + m_gridHeight), _zpos * Tile.Z_FACTOR);
		gameObject.transform.localPosition = genTranslation;
	}
	
	public void SetMaterial(Type _type)
	{			
		// An unchanged type does nothing: no effect plays and no quads are rebuilt.
		if(_type != m_type) {
			m_type = _type;
			
			// The effect spawns offset by the small prefab's scale and one unit in -z, follows the
			// tile as its child and is destroyed after its own duration.
			ParticleSystem effect = (ParticleSystem)Instantiate(materialChangeEffect, gameObject.transform.position + new Vector3 ( smallPrefab.transform.localScale.x, smallPrefab.transform.localScale.y, -1 ), materialChangeEffect.transform.rotation);
			effect.transform.parent = gameObject.transform;
			Destroy(effect.gameObject, effect.duration);
			
			// m_textureAtlas is not refetched here; the tile-ID methods load the atlas for the new
			// type when called afterwards.
			GenerateGeometry();
			foreach(GameObject display in m_displays) {
				if(m_patchMode != PatchMode.ReachPoint && m_patchMode != PatchMode.InFrontOfBlackCastle && m_patchMode != PatchMode.InFrontOfWhiteCastle){
					display.renderer.sharedMaterial = m_sharedMaterial;
				}
			}
		}
	}
	
	public Vector2 GetBoardDimension(int _rows, int _cols)
	{
		// For 4 rows, 5 columns, a big prefab 2 wide and a small prefab 1 high this returns (10,
		// 8).
		float x = _cols * bigPrefab.transform.localScale.x;
		float y = _rows * smallPrefab.transform.localScale.y * 2;		
		return new Vector2(x,y);	
	}
	
	public Vector2 GetTileDimension()
	{
		float x = bigPrefab.transform.localScale.x;
		float y = smallPrefab.transform.localScale.y * 2;
		return new Vector2(x,y);	
	}
	
	public float GetOverlapHeight()
	{
		// Big prefab height minus one grid row (twice the small height); for example 2.5 minus 2
		// gives 0.5.
		float height = bigPrefab.transform.localScale.y - (2.0f * smallPrefab.transform.localScale.y);
		return height;
	}
	
	public void SetMultiPatchTileID(int _topLeft, int _topRight, int _bottomLeft, int _bottomRight)
	{
		// An Empty tile first shows atlas mesh 0 on every quad, whatever the mode.
		if(m_type == Type.Empty) {
			
			m_textureAtlas = m_materialManager.GetTileTextureAtlas(m_type, m_patchMode);
			
			MeshFilter meshFilter = null;
			foreach(GameObject display in m_displays) {
				meshFilter = (MeshFilter)display.GetComponent("MeshFilter");
	            meshFilter.sharedMesh = m_textureAtlas.GetMeshForIndex(0);
			}
		}

	    // The four indexed quads exist only in these modes; the atlas is reloaded so it matches
	    // the current type and mode.
	    if(m_patchMode == PatchMode.MultiPatch || m_patchMode == PatchMode.Castle || m_patchMode == PatchMode.Street) {
	        
			m_textureAtlas = m_materialManager.GetTileTextureAtlas(m_type, m_patchMode);
			
	        MeshFilter meshFilter = null;
	        
	        meshFilter = (MeshFilter)m_displays[TopLeft].GetComponent("MeshFilter");
	        meshFilter.sharedMesh = m_textureAtlas.GetMeshForIndex(_topLeft); 
	        
	        meshFilter = (MeshFilter)m_displays[TopRight].GetComponent("MeshFilter");
	        meshFilter.sharedMesh = m_textureAtlas.GetMeshForIndex(_topRight);
	        
	        meshFilter = (MeshFilter)m_displays[BottomLeft].GetComponent("MeshFilter");
	        meshFilter.sharedMesh = m_textureAtlas.GetMeshForIndex(_bottomLeft);
	        
	        meshFilter = (MeshFilter)m_displays[BottomRight].GetComponent("MeshFilter");
	        meshFilter.sharedMesh = m_textureAtlas.GetMeshForIndex(_bottomRight);
	    }
	}		
	
	public void SetUVs(Mesh _mesh, Vector2 _offset, Vector2 _scale)
	{
		// Only the first four UV entries are written, as bottom-left, top-left, top-right,
		// bottom-right; offset (0.25, 0.5) with scale (0.25, 0.25) gives (0.25, 0.5), (0.25,
		// 0.75), (0.5, 0.75), (0.5, 0.5), and any further entries stay zero.
		Vector2[] uvs = new Vector2[_mesh.uv.Length];
		uvs[0] = new Vector2(_offset.x, _offset.y);				 
		uvs[1] = new Vector2(_offset.x, _offset.y + _scale.y);					 
		uvs[2] = new Vector2(_offset.x + _scale.x, _offset.y + _scale.y);					 
		uvs[3] = new Vector2(_offset.x + _scale.x,_offset.y);	
		_mesh.uv = uvs;
	}
	
	public void SetSinglePatchTileID(int _id)
	{
		// Empty tiles keep what SetMultiPatchTileID assigned; nothing changes here.
		if(m_type == Type.Empty) {
			return;
		}

	    if(m_patchMode == PatchMode.SinglePatch) {			
			m_textureAtlas = m_materialManager.GetTileTextureAtlas(m_type, m_patchMode);

            MeshFilter meshFilter = (MeshFilter)m_displays[0].GetComponent("MeshFilter");
            // With the new mechanic _id is ignored: the front quad shows atlas mesh 0 and the
            // background quad shows the type's entry in the background atlas.
            if (useNewSingleTileMechanic) {
                meshFilter.sharedMesh = m_textureAtlas.GetMeshForIndex(0);

                meshFilter = (MeshFilter)m_displays[1].GetComponent("MeshFilter");
                meshFilter.sharedMesh = m_materialManager.GetBackgroundTextureAtlas().GetMeshForIndex(TypeToBackgroundId(m_type));
            }
            else {
                meshFilter.sharedMesh = m_textureAtlas.GetMeshForIndex(_id);
            }
			
	    }
	}

    /// <summary>
    /// Maps the six terrain types to background atlas indices 0 to 5; every other type yields -1.
    /// </summary>
    private int TypeToBackgroundId(Type type) {
        int backgroundId = 0;
        switch(type) {
            case Type.Candy:
                backgroundId = 0;
                break;
            case Type.Roses:
                backgroundId = 1;
                break;
            case Type.Stone:
                backgroundId = 2;
                break;
            case Type.Wheat:
                backgroundId = 3;
                break;
            case Type.Grass:
                backgroundId = 4;
                break;
            case Type.Water:
                backgroundId = 5;
                break;
            default:
                backgroundId = -1;
                break;
        }
        return backgroundId;
    }
	
	public Tile.Type GetTileType()
	{
		return m_type;
	}
}
