/*
 * On Start, cuts a square texture of textureSize into spriteCount frames through TextureAtlas,
 * keeps one mesh per frame and shows frame 0 on this object's MeshFilter.
 */
using UnityEngine;

public class UVAnimatedSprite : MonoBehaviour {
	public int textureSize;
	public int offsetLeft = 0;
	public int offsetBottom = 0;
	public int spriteWidth;
	public int spriteHeight;
	public int spriteCount = 0;
    public int spriteCountPerRow = 0;
    
	MeshFilter m_mesh = null;
	
	Mesh[] m_uvMeshes = null;
    
	bool m_init = false;

	// Use this for initialization
	void Start () {
		
		m_mesh = gameObject.GetComponent<MeshFilter>();		
        
		if(m_mesh != null) {
			TextureAtlas.SetBaseMesh(m_mesh.sharedMesh);
			
			TextureAtlas textureAtlas = new TextureAtlas(spriteCount, spriteCountPerRow, spriteWidth, spriteHeight, textureSize, textureSize, offsetBottom, offsetLeft, false);
			m_uvMeshes = new Mesh[spriteCount];
		
			for(int i = 0; i < spriteCount; i++) {
				m_uvMeshes[i] = textureAtlas.GetMeshForIndex(i);
			}
			
			// m_init is set only when at least one frame mesh exists; with spriteCount 0 the
			// original mesh stays in place.
			if(m_mesh != null && m_uvMeshes != null && m_uvMeshes.Length > 0) {
				m_init = true;
				m_mesh.sharedMesh = m_uvMeshes[0];
			}
			
		}		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
