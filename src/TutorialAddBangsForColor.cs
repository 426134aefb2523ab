/*
 * One-shot setup: on Start it puts a bang prefab on each board tile whose type is listed in
 * colors, centred on the tile and parented to one of its children, then removes its own component
 * so it runs once. A missing tilePrefab only logs an error.
 */
using UnityEngine;

public class TutorialAddBangsForColor : MonoBehaviour {
	
	public GameObject bangPrefab = null;
	
	public Tile tilePrefab = null;
	
	public Tile.Type[] colors = null;
	
	// Use this for initialization
	void Start () {
		
		if(tilePrefab != null) {
			Vector2 tileSize = tilePrefab.GetTileDimension();
			Vector3 center = new Vector3(tileSize.x / 2.0f, tileSize.y / 2.0f, Tile.Z_FACTOR);
			
			Board b = GameLoop.getGameLoop().GetBoard();
			foreach(Tile[] tiles in b.BoardToPaint) {
				if(tiles != null) {
					foreach(Tile t in tiles) {
						if(t != null) {
							foreach(Tile.Type type in colors) {
								if(t.GetTileType() == type) {
									GameObject bang = Instantiate(bangPrefab, center + t.gameObject.transform.position, t.gameObject.transform.rotation) as GameObject;
									Transform tChild = null;
									// Takes the first child with a MeshRenderer, or the last child
									// when none has one; a tile without children gets its bang
									// destroyed.
									for(int i = 0; i < t.gameObject.transform.childCount; i++) {
										tChild = t.gameObject.transform.GetChild(i);
										if(tChild.GetComponent<MeshRenderer>() != null) {
											break;
										}
									}
									
									if(tChild != null) {
										bang.transform.parent = tChild;
									} else {
										Debug.LogWarning("Tile has no children!");
										Destroy(bang.gameObject);
									}
									// Stops at the first matching type, so each tile gets at most
									// one bang even if colors repeats a type.
									break;
								}
							}
						}
					}
				}
			}
		} else {
			Debug.LogError("tilePrefab needs to be set, is: " + tilePrefab);
		}
	
		Destroy(this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
