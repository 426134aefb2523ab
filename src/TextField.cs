/*
 * Lays out a string as one quad GameObject per glyph, under a container parented to a given
 * transform. Every change to text, size, spacing or alignment reruns Update. Update resizes the
 * glyph list to the text length, reuses existing glyph objects, and places each one with the atlas
 * index TextCreator gives it. Characters without a glyph leave a null slot, and Destroy frees
 * everything and nulls the container, which IsDestroyed tests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextField
{
    private float m_size;
    private float m_spacing;

    private GameObject m_textPrefab;
    private String m_text;

    private HAlignment m_hAlignment;
    private VAlignment m_vAlignment;

    private bool m_rendererEnabled;

    private FontType m_fontType;

    /// <summary>
    /// One slot per character of m_text, null for spaces and unknown characters.
    /// </summary>
    private List<GameObject> m_charObjs;

    private GameObject m_container;

    /// <summary>
    /// Static counter used only to give each container a distinct name.
    /// </summary>
    private static int creationCounter = 0;

    public TextField(Transform _parent, string _text, GameObject _textPrefab,
        float _size = 10, float _spacing = 0.6f, HAlignment _horzAlignment = HAlignment.Center, VAlignment _vertAlignment = VAlignment.Center)
    {
        m_size = _size;
        m_spacing = _spacing;

        m_textPrefab = _textPrefab;
        m_text = _text;

        m_hAlignment = _horzAlignment;
        m_vAlignment = _vertAlignment;

        m_rendererEnabled = true;

        m_charObjs = new List<GameObject>();

        m_container = new GameObject("TextField_" + creationCounter);
        m_container.transform.parent = _parent;
        m_container.transform.localPosition = new Vector3();

        // Set through the property so the material is stored before Update creates glyphs, which
        // take m_fontType.
        Type = FontType.White;

        ++creationCounter;

        Update();
    }

    /// <summary>
    /// After Destroy the field is inert; Update, setFontType and RendererEnabled check IsDestroyed.
    /// </summary>
    public void Destroy()
    {
        // A second call finds both references null and only clears the text.
        if (m_charObjs != null)
        {

            for (int i = 0; i < m_charObjs.Count; ++i)
            {
                if (m_charObjs[i] != null)
                {
                    GameObject.Destroy(m_charObjs[i]);
                }
            }
            m_charObjs.Clear();
            m_charObjs = null;
        }

        m_text = string.Empty;

        if (m_container != null)
        {
            GameObject.Destroy(m_container);
            m_container = null;
        }
    }

    private void Update()
    {
        if(IsDestroyed)
        {
            return;
        }
        // Pads or trims the list to the text length; trimming destroys from the end.
        while (m_charObjs.Count < m_text.Length)
        {
            m_charObjs.Add(null);
        }
        while (m_charObjs.Count > m_text.Length)
        {
            GameObject.Destroy(m_charObjs[m_charObjs.Count - 1]);
            m_charObjs.RemoveAt(m_charObjs.Count - 1);
        }

        // Width from the first glyph's left edge to the last one's right edge: 3 characters,
        // spacing 0.6 and size 10 give (1 + 1.2) × 10 = 22.
        float totalWidth = ((1.0f) + ((m_text.Length - 1) * m_spacing)) * m_size;

        for (int i = 0; i < m_text.Length; ++i)
        {
            int index = -1;

            if(m_text[i] >= '0' && m_text[i] <= '9')
            {
                index = TextCreator.GetInstance().GetDigitIndex(m_text[i] - '0');
            }
            else if(m_text[i] != ' ')
            {
                index = TextCreator.GetInstance().GetCharIndex(m_text[i]);
            }

            // A space or unknown character removes any glyph left from earlier text at this
            // position.
            if (index < 0)
            {
                if(m_charObjs[i] != null)
                {
                    GameObject.Destroy(m_charObjs[i]);
                    m_charObjs[i] = null;
                }
                continue;
            }

            // New glyphs take the current material and visibility; reused ones keep theirs.
            if (m_charObjs[i] == null)
            {
                m_charObjs[i] = GameObject.Instantiate(m_textPrefab) as GameObject;

                m_charObjs[i].transform.parent = m_container.transform;
                m_charObjs[i].renderer.sharedMaterial = TextCreator.GetInstance().GetMaterial(m_fontType);
                m_charObjs[i].renderer.enabled = m_rendererEnabled;
            }

            m_charObjs[i].transform.localScale = new Vector3(m_size, m_size, 1.0f);
            m_charObjs[i].name = "" + m_text[i];              

            m_charObjs[i].GetComponent<MeshFilter>().sharedMesh = TextCreator.GetInstance().GetMesh(index);

            // Glyph centres: with the numbers above, x is 5, 11 and 17. Centring subtracts 11 to
            // give -6, 0 and 6; right alignment subtracts 22, and left alignment keeps them.
            float x = (0.5f + (i * m_spacing)) * m_size;
            // y starts at -size/2; centre alignment brings it to 0, bottom to size/2, and any
            // other alignment leaves it.
            float y = -0.5f * m_size;

            if (m_hAlignment == HAlignment.Center)
            {
                x -= totalWidth / 2.0f;
            }
            else if (m_hAlignment == HAlignment.Right)
            {
                x -= totalWidth;
            }

            if (m_vAlignment == VAlignment.Center)
            {
                y += m_size / 2.0f;
            }
            else if (m_vAlignment == VAlignment.Bottom)
            {
                y += m_size;
            }
            

            m_charObjs[i].transform.localPosition = new Vector3(x, y, 0.0f);
        }
    }

    private void setFontType(FontType _type)
    {
        if(!IsDestroyed)
        {
            m_fontType = _type;

            Material tempMat = TextCreator.GetInstance().GetMaterial(_type);

            // Recolours existing glyphs; empty slots pick up m_fontType when they are created.
            for (int i = 0; i < m_charObjs.Count; ++i)
            {
                if(m_charObjs[i] != null)
                {
                    m_charObjs[i].renderer.sharedMaterial = tempMat;
                }
            }
        }
    }

    public float Size
    {
        get { return m_size; }
        // Each setter rebuilds at once, so setting several properties costs one Update each.
        set { m_size = value; Update(); }
    }

    public float Spacing
    {
        get { return m_spacing; }
        set { m_spacing = value; Update(); }
    }

    public string Text
    {
        get { return m_text; }
        set { m_text = value; Update(); }
    }

    public HAlignment HAlign
    {
        get { return m_hAlignment; }
        set { m_hAlignment = value; Update(); }
    }

    public VAlignment VAlign
    {
        get { return m_vAlignment; }
        set { m_vAlignment = value; Update(); }
    }

    public bool IsDestroyed
    {
        get { return m_container == null; }
    }

    public Vector3 Position
    {
        // A destroyed field reports the origin and ignores new positions.
        get { return IsDestroyed ? new Vector3(0, 0, 0) : m_container.transform.localPosition; }
        set { if (!IsDestroyed) m_container.transform.localPosition = value; }
    }

    public FontType Type
    {
        get { return m_fontType; }
        set { setFontType(value); }
    }

    public bool RendererEnabled
    {
        get { return m_rendererEnabled; }
        set
        {
            // Only a real change touches the glyph renderers.
            if (m_rendererEnabled != value && !IsDestroyed)
            {
                m_rendererEnabled = value;

                for (int i = 0; i < m_charObjs.Count; ++i)
                {
                    if (m_charObjs[i] != null)
                    {
                        m_charObjs[i].renderer.enabled = m_rendererEnabled;
                    }
                }
            }
        }
    }
}
