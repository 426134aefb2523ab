/*
 * Shows progress toward a mission goal as an element icon plus an "x / max" counter built from
 * three TextFields. Awake builds a texture atlas from the inspector grid values and registers the
 * icon's shared mesh as the base mesh. InitProgress then creates the counter and swaps in the
 * atlas mesh for the element, and UpdateX changes the count afterward. UpdateX depends on
 * InitProgress having run, since the text fields are created there.
 */
using System;
using UnityEngine;

public class GUIMissionProgress : MonoBehaviour
{

    public GameObject guiElementIcon;

    private Elements element;

    private TextField yTextField;
    private TextField xTextField;
    private TextField slashTextField;
    private int maxCount;

    /// <summary>
    /// These are the atlas layout values in pixels, passed straight to the TextureAtlas constructor
    /// in Awake; cols × rows gives the tile count.
    /// </summary>
    public int textureSize = 1024;
    public int offsetBottom = 370;
    public int offsetLeft = 720;

    public int cols = 1;
    public int rows = 6;
    public bool usePixelBorder = true;
    public int width = 40;
    public int height = 40;


    /// <summary>
    /// Atlas tile index per element colour, chosen in InitProgress.
    /// </summary>
    public int indexBlue = 5;
    public int indexGreen = 4;
    public int indexYellow = 3;
    public int indexRed = 2;
    public int indexPink = 1;
    public int indexBrown = 0;



    private TextureAtlas m_textureAtlas;
    private MeshFilter meshFilter;

    void Awake()
    {
        maxCount = 0;
        meshFilter = guiElementIcon.GetComponent<MeshFilter>();

        // The icon's own mesh is registered as the static base mesh before the atlas is
        // constructed.
        TextureAtlas.SetBaseMesh(meshFilter.sharedMesh);
        m_textureAtlas = new TextureAtlas(cols * rows, cols, width, height, textureSize, textureSize, offsetBottom, offsetLeft, usePixelBorder);
    }

    // Update is still the more frequently looping function.
    void Update()
    {

    }

    public void InitProgress(Elements _element, int _max)
    {

        yTextField = TextCreator.GetInstance().CreateTexField(this.transform, _max.ToString());
        yTextField.HAlign = HAlignment.Left;
        yTextField.Size = 4f;
        yTextField.Position = new Vector3(9f, -1f, 0f);
        maxCount = _max;

        slashTextField = TextCreator.GetInstance().CreateTexField(this.transform, "/");
        slashTextField.HAlign = HAlignment.Center;
        slashTextField.Size = 6f;
        slashTextField.Position = new Vector3(8f, 0f, 0f);

        xTextField = TextCreator.GetInstance().CreateTexField(this.transform, "0");
        xTextField.HAlign = HAlignment.Right;
        xTextField.Size = 4f;
        xTextField.Position = new Vector3(7f, 1f, 0f);

        // Unlisted elements fall back to tile 0, which by default is the brown tile.
        int index = 0;

        switch (_element)
        {

            case Elements.CANDY:
                index = indexPink;
                break;
            case Elements.GRASS:
                index = indexGreen;
                break;
            case Elements.ROSES:
                index = indexRed;
                break;
            case Elements.STONE:
                index = indexBrown;
                break;
            case Elements.WHEAT:
                index = indexYellow;
                break;
            case Elements.WATER:
                index = indexBlue;
                break;
            default:
                index = 0;
                break;
        }

        meshFilter.sharedMesh = m_textureAtlas.GetMeshForIndex(index);
    }

    public void UpdateX(int _x)
    {
        xTextField.Text = _x.ToString();
        // Only an exact match with the max recolours all three parts green, and nothing here sets
        // them back.
        if (_x == maxCount)
        {
            xTextField.Type = FontType.Green;
            yTextField.Type = FontType.Green;
            slashTextField.Type = FontType.Green;
        }
    }
}
