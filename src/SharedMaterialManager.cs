/*
 * Holds the tile material and, from layout numbers set on the component, builds one TextureAtlas
 * for each tile region inside a square texture of tileTextureSize pixels when Start runs.
 * GetTileTextureAtlas picks an atlas by tile type and patch mode, and GetBackgroundTextureAtlas
 * returns the background one; both return null until Start has run. The X and Y fields hold each
 * region's left and bottom pixel offsets. The Count fields give a region's tile count, while the
 * RowCount fields and backgroundCols are passed as the number of tiles per row.
 */
using UnityEngine;

// Manages shared materials and collects all possible tile textures in one atlas.
public class SharedMaterialManager : MonoBehaviour
{
    public Material tileMaterial = null;
    public int tileTextureSize = 0;
    public int multiPatchTileWidth = 0;
    public int multiPatchTileHeight = 0;
    public int singlePatchTileHeight = 0;
    public int castleTileHeight = 0;
    public int multipatchTileCount = 0;
    public int multipatchRowCount = 0;
    public int singlePatchTileCount = 0;
    public int singlePatchRowCount = 0;
    public int castleTileCount = 0;
    public int castleRowCount = 0;
    public int castleStreetTileCount = 0;
    public int castleWhiteX = 0;
    public int castleWhiteYStreet = 0;
    public int castleWhiteY = 0;
    public int castleBlackX = 0;
    public int castleBlackYStreet = 0;
    public int castleBlackY = 0;
    public int emptyX = 0;
    public int emptyY = 0;
    public int pointToReachX = 0;
    public int pointToReachY = 0;
    public int borderX = 0;
    public int borderY = 0;
    public int rosesX = 0;
    public int rosesY = 0;
    public int stoneX = 0;
    public int stoneY = 0;
    public int waterX = 0;
    public int waterY = 0;
    public int wheatX = 0;
    public int wheatY = 0;
    public int candyX = 0;
    public int candyY = 0;
    public int grasX = 0;
    public int grasY = 0;
    /// <summary>
    /// These four fields have no initializer, so they stay at the int default of 0 unless set on
    /// the component.
    /// </summary>
    public int backgroundCols;
    public int backgroundCount;
    public int backgroundX;
    public int backgroundY;
    TextureAtlas m_borderAtlas = null;
    TextureAtlas m_backgroundAtlas = null;
    TextureAtlas m_player1CastleAtlas = null;
    TextureAtlas m_player1StreetAtlas = null;
    TextureAtlas m_player2CastleAtlas = null;
    TextureAtlas m_player2StreetAtlas = null;
    TextureAtlas m_emptyAtlas = null;
    TextureAtlas m_pointToReachAtlas = null;
    TextureAtlas m_candyAtlas = null;
    TextureAtlas m_grasAtlas = null;
    TextureAtlas m_stoneAtlas = null;
    TextureAtlas m_wheatAtlas = null;
    TextureAtlas m_waterAtlas = null;
    TextureAtlas m_rosesAtlas = null;

	// Use this for initialization
	void Start ()
    {
        GenerateTextureAtlas();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    // Get the material which uses the full tile atlas
    public Material GetTileMaterial()
    {
        return tileMaterial;
    }

    // Get the appropriate atlas for a specific tile type
    public TextureAtlas GetTileTextureAtlas( Tile.Type _type, Tile.PatchMode _patchMode = Tile.PatchMode.MultiPatch )
    {
        TextureAtlas atlas = null;
        // A type with no case here leaves atlas null.
        switch( _type )
        {
            case Tile.Type.Candy: atlas = m_candyAtlas; break;
            case Tile.Type.Empty: atlas = m_emptyAtlas; break;
            case Tile.Type.Grass: atlas = m_grasAtlas; break;
            // Player tiles have only castle and street atlases, so any other patch mode, including
            // the default MultiPatch, returns null for them.
            case Tile.Type.Player1:
                if (_patchMode == Tile.PatchMode.Castle)
                {
                    atlas = m_player1CastleAtlas;
                }
                else if ( _patchMode == Tile.PatchMode.Street )
                {
                    atlas = m_player1StreetAtlas;
                }
                break;
            case Tile.Type.Player2:
                if (_patchMode == Tile.PatchMode.Castle)
                {
                    atlas = m_player2CastleAtlas;
                }
                else if (_patchMode == Tile.PatchMode.Street)
                {
                    atlas = m_player2StreetAtlas;
                }
                break;
            case Tile.Type.Roses: atlas = m_rosesAtlas; break;
            case Tile.Type.Stone: atlas = m_stoneAtlas; break;
            case Tile.Type.Water: atlas = m_waterAtlas; break;
            case Tile.Type.Wheat: atlas = m_wheatAtlas; break;
            case Tile.Type.Border: atlas = m_borderAtlas; break;
            case Tile.Type.PointToReach: atlas = m_pointToReachAtlas; break;
        }
        return atlas;
    }

    void GenerateTextureAtlas()
    {
        // The constructor takes count, tiles per row, tile width and height, texture width and
        // height, bottom offset, left offset and the border flag. Each Y field therefore becomes a
        // bottom offset and each X field a left offset.
        m_borderAtlas = new TextureAtlas( multipatchTileCount, multipatchRowCount, multiPatchTileWidth, multiPatchTileHeight, tileTextureSize, tileTextureSize, borderY, borderX, true );
        // Both players share counts and sizes and differ only in offsets. Castle atlases use
        // castleTileHeight and castleTileCount, while street atlases use the multi-patch height
        // and castleStreetTileCount.
        m_player1CastleAtlas = new TextureAtlas(castleTileCount, castleRowCount, multiPatchTileWidth, castleTileHeight, tileTextureSize, tileTextureSize, castleWhiteY, castleWhiteX, true);
        m_player1StreetAtlas = new TextureAtlas(castleStreetTileCount, castleRowCount, multiPatchTileWidth, multiPatchTileHeight, tileTextureSize, tileTextureSize, castleWhiteYStreet, castleWhiteX, true);
        m_player2CastleAtlas = new TextureAtlas(castleTileCount, castleRowCount, multiPatchTileWidth, castleTileHeight, tileTextureSize, tileTextureSize, castleBlackY, castleBlackX, true);
        m_player2StreetAtlas = new TextureAtlas(castleStreetTileCount, castleRowCount, multiPatchTileWidth, multiPatchTileHeight, tileTextureSize, tileTextureSize, castleBlackYStreet, castleBlackX, true);
        // The empty tile is a single 1x1-pixel tile without a border, so its offset is always its
        // own emptyX and emptyY corner.
        m_emptyAtlas = new TextureAtlas(1, 1, 1, 1, tileTextureSize, tileTextureSize, emptyY, emptyX, false);
        // Single-patch tiles are twice as wide as multi-patch tiles. All seven single-patch kinds
        // share count, row and size values and differ only in their offsets, which also makes
        // their mesh cache keys differ unless the offsets match.
        m_candyAtlas = new TextureAtlas(singlePatchTileCount, singlePatchRowCount, multiPatchTileWidth * 2, singlePatchTileHeight, tileTextureSize, tileTextureSize, candyY, candyX, true);
        m_grasAtlas = new TextureAtlas(singlePatchTileCount, singlePatchRowCount, multiPatchTileWidth * 2, singlePatchTileHeight, tileTextureSize, tileTextureSize, grasY, grasX, true);
        m_stoneAtlas = new TextureAtlas(singlePatchTileCount, singlePatchRowCount, multiPatchTileWidth * 2, singlePatchTileHeight, tileTextureSize, tileTextureSize, stoneY, stoneX, true);
        m_wheatAtlas = new TextureAtlas(singlePatchTileCount, singlePatchRowCount, multiPatchTileWidth * 2, singlePatchTileHeight, tileTextureSize, tileTextureSize, wheatY, wheatX, true);
        m_waterAtlas = new TextureAtlas(singlePatchTileCount, singlePatchRowCount, multiPatchTileWidth * 2, singlePatchTileHeight, tileTextureSize, tileTextureSize, waterY, waterX, true);
        m_rosesAtlas = new TextureAtlas(singlePatchTileCount, singlePatchRowCount, multiPatchTileWidth * 2, singlePatchTileHeight, tileTextureSize, tileTextureSize, rosesY, rosesX, true);
        m_pointToReachAtlas = new TextureAtlas(singlePatchTileCount, singlePatchRowCount, multiPatchTileWidth * 2, singlePatchTileHeight, tileTextureSize, tileTextureSize, pointToReachY, pointToReachX, true);
        // The background doubles both multi-patch dimensions and lays out backgroundCount tiles
        // with backgroundCols tiles per row.
        m_backgroundAtlas = new TextureAtlas(backgroundCount, backgroundCols, multiPatchTileWidth*2, multiPatchTileHeight*2, tileTextureSize, tileTextureSize, backgroundY, backgroundX,true);
    }

    public TextureAtlas GetBackgroundTextureAtlas()
    {
        return m_backgroundAtlas;
    }
}
