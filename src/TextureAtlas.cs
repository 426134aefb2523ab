/*
 * Maps tile indices in a grid inside one texture to UV offsets and a shared UV scale. It builds a
 * mesh for each tile by copying a single base mesh and rewriting its four UVs. Tiles fill rows
 * from the lower left, starting at the given bottom and left pixel offsets, with an optional
 * one-pixel border around each tile. Built meshes go into a static table keyed by a string made
 * from every layout value, so atlases with the same layout reuse one set of meshes. SetBaseMesh
 * must be called before GetMeshForIndex can return anything.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class TextureAtlas 
{
    const char DIMENSION_SEPERATOR = 'x';
    const char VALUE_SEPERATOR = '_';
    int m_count = 0;
    int m_tileWidth = 0;
    int m_tileHeight = 0;
    int m_textureWidth = 0;
    int m_textureHeight = 0;
    int m_collumnCount = 0;
    int m_bottomOffset = 0;
    int m_leftOffset = 0;
    Vector2 m_tileing = new Vector2();
    bool m_pixelBorder = false;
    string m_cacheString = null;
    /// <summary>
    /// Meshes are shared across atlases through a static table keyed by the cache string, so
    /// atlases with identical geometry and layout reuse the same UV meshes.
    /// </summary>
    Dictionary<int, Mesh> m_meshCache = null;
    static Mesh s_sharedBaseMesh = null;
    static Dictionary<string, Dictionary<int, Mesh>> s_allMeshs = null;

    public TextureAtlas( int _count, int _tilesPerRow, int _tileWidth, int _tileHeight, int _textureWidth, int _textureHeight, int _bottomOffset, int _leftOffset, bool _hasOnePixelBorder = false )
    {
        m_bottomOffset = _bottomOffset;
        m_leftOffset = _leftOffset;
        m_collumnCount = _tilesPerRow;
        m_pixelBorder = _hasOnePixelBorder;
        m_meshCache = null;
        m_cacheString = null;
        // SetTileSize runs while the texture size is still 0 and leaves the tiling unchanged;
        // SetTextureSize, called last, computes the tiling and the cache key with every field set.
        SetTileCount( _count );
        SetTileSize( _tileWidth, _tileHeight );
        SetTextureSize( _textureWidth, _textureHeight );
        // The first atlas constructed creates the shared table, so GetMeshForIndex can look keys
        // up in it.
        if (s_allMeshs == null)
        {
            s_allMeshs = new Dictionary<string,Dictionary<int,Mesh>>();
        }
    }

    public void SetTileCount( int _count )
    {
        m_count = _count;
    }

    public void SetTileSize( int _width, int _height )
    {
        m_tileWidth = _width;
        m_tileHeight = _height;
        CalculateTextureTileing();
    }

    public void SetTextureSize( int _width, int _height )
    {
        m_textureWidth = _width;
        m_textureHeight = _height;
        CalculateTextureTileing();
    }

    public Vector2 GetTextureTileing()
    {
        return m_tileing;
    }

    void CalculateTextureTileing()
    {
        // A zero texture dimension skips the division and keeps the previous tiling; for example,
        // tile 64 in a 1024 texture gives a scale of 0.0625.
        if ( m_textureWidth != 0 && m_textureHeight != 0 )
        {
            m_tileing = new Vector2( (float)m_tileWidth / (float)m_textureWidth, (float)m_tileHeight / (float)m_textureHeight );
        }
        // Any size change drops the link to the old mesh table and rebuilds the key, so the next
        // GetMeshForIndex looks up meshes for the new layout.
        m_meshCache = null;
        CreateCacheString();
    }

    /// <summary>
    /// An index below 0 or at or past the count wraps to 0. Each tile step adds a 2-pixel border
    /// when the border flag is set. For example, with tile width 64, offset 0 and border on, column
    /// 2 starts at pixel 1 + 2*66 = 133.
    /// </summary>
    public Vector2 GetTileOffset( int _index )
    {
        if ( m_count > 0 )
        {
            if ( _index >= m_count || _index < 0 )
            {
                _index = 0;
            }

            // Indices fill each row left to right before moving up, so with 4 tiles per row index
            // 6 is row 1, column 2. Tiles per row must be nonzero whenever the count is positive.
            int row = _index / m_collumnCount;
            int col = _index % m_collumnCount;

            int border = m_pixelBorder ? 1 : 0;
            int borderWidth = border * 2;
            int borderOffsetWidth = border + m_leftOffset;
            return new Vector2( ( borderOffsetWidth + col * ( m_tileWidth + borderWidth ) ) / (float)m_textureWidth, ( border + m_bottomOffset + row * ( m_tileHeight + borderWidth ) ) / (float)m_textureHeight );
        }
        return new Vector2( 0, 0 );
    }

    public Mesh GetMeshForIndex( int _index )
    {
        Mesh output = null;

        if ( s_sharedBaseMesh != null )
        {
            // On first use, the table for this layout is fetched from the static table by key, or
            // created and registered when no atlas with this layout has made one yet.
            if ( m_meshCache == null && !s_allMeshs.TryGetValue( m_cacheString, out m_meshCache ) )
            {
                CreateIndexCache( _index );
            }

            // Meshes are built per index on first request and taken from the cache after that.
            if ( !m_meshCache.TryGetValue( _index, out output ) )
            {
                output = CreateMeshForIndex( _index );
            }
        }
        else
        {
            Debug.LogError("Shared Base Mesh was never set!");
        }
        return output;
    }

    Mesh CreateMeshForIndex( int _index )
    {
        Vector2 offset = GetTileOffset( _index );
        Vector2 scale = GetTextureTileing();

        Mesh output = CreateMeshCopy();
        if ( output != null )
        {
            SetUVs( output, offset, scale );
            m_meshCache.Add( _index, output );
        }
        return output;
    }

    Mesh CreateMeshCopy()
    {
        Mesh newMesh = null;
        if (s_sharedBaseMesh != null)
        {
            // Instantiate clones the base mesh, so rewriting UVs on the copy leaves the shared
            // base mesh unchanged.
            newMesh = GameObject.Instantiate( s_sharedBaseMesh ) as Mesh;
        }
        else
        {
            Debug.LogError("Shared Base Mesh was never set!");
        }
        return newMesh;
    }

    void SetUVs(Mesh _mesh, Vector2 _offset, Vector2 _scale)
    {
        // The base mesh needs at least four UVs in the order lower left, upper left, upper right,
        // lower right; any further entries stay at zero. Mesh.uv only changes when a whole array
        // is assigned.
        Vector2[] uvs = new Vector2[_mesh.uv.Length];
        float topOffset = _offset.y + _scale.y;
        float rightOffset = _offset.x + _scale.x;

	    uvs[0] = new Vector2( _offset.x, _offset.y ); // lower left
	    uvs[1] = new Vector2( _offset.x, topOffset ); // upper left
	    uvs[2] = new Vector2( rightOffset, topOffset ); // upper right
	    uvs[3] = new Vector2( rightOffset, _offset.y ); // lower right

        _mesh.uv = uvs;
    }

    void CreateIndexCache( int _index )
    {
        m_meshCache = new Dictionary<int, Mesh>();
        s_allMeshs.Add( m_cacheString, m_meshCache );
    }

    void CreateCacheString()
    {
        // Texture 1024x1024, tile 64x64, offsets 0 and 0, border on, 4 per row and 16 tiles give
        // 1024x1024_64x64_0_0True_4_16; the border flag follows the left offset with no separator.
        StringBuilder sb = new StringBuilder();
        // general texture size
        sb.Append( m_textureWidth );
        sb.Append( DIMENSION_SEPERATOR );
        sb.Append( m_textureHeight );
        sb.Append( VALUE_SEPERATOR );

        // tile size
        sb.Append( m_tileWidth );
        sb.Append( DIMENSION_SEPERATOR );
        sb.Append( m_tileHeight );
        sb.Append( VALUE_SEPERATOR );

        // offsets for the x and the y axis
        sb.Append( m_bottomOffset );
        sb.Append( VALUE_SEPERATOR );
        sb.Append( m_leftOffset );

        // boolean to check for a border
        sb.Append( m_pixelBorder );

        // the layout: tiles per row and tile count
        sb.Append( VALUE_SEPERATOR );
        sb.Append( m_collumnCount );
        sb.Append( VALUE_SEPERATOR );
        sb.Append( m_count );
        
        m_cacheString = sb.ToString();
    }

    public static void SetBaseMesh( Mesh _mesh )
    {
        // Once a mesh is set, later calls leave it in place; a null argument leaves it unset.
        if (s_sharedBaseMesh == null)
        {
            s_sharedBaseMesh = _mesh;
        }
    }
}
