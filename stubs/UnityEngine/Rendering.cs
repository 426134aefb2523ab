// Stand-in for the Unity engine's rendering, audio and text components. Nothing is drawn or
// heard: they keep the state the scripts set (enabled flags, meshes and their uv, materials,
// texts, play state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        Mesh instance;

        public Mesh mesh
        {
            get
            {
                if (instance == null || !ReferenceEquals(instance, sharedMesh))
                {
                    instance = sharedMesh == null ? new Mesh() : sharedMesh.Copy();
                    sharedMesh = instance;
                }
                return instance;
            }
            set { sharedMesh = instance = value; }
        }

        internal override Component CloneFor(GameObject owner)
        {
            MeshFilter c = (MeshFilter)base.CloneFor(owner);
            c.instance = null;
            return c;
        }
    }

    public class Mesh : Object
    {
        public Vector2[] uv = new Vector2[0];

        // A quad with four corners, the shape every sprite of the game uses.
        public static Mesh Quad()
        {
            return new Mesh { name = "Quad", uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) } };
        }

        internal Mesh Copy()
        {
            return new Mesh { name = name, uv = (Vector2[])uv.Clone() };
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class GUIStyle { }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool enableEmission = true;
        /// <summary>
        /// Emit and Clear have empty bodies here: nothing is spawned or removed. In Unity, Emit
        /// spawns count particles at once and Clear removes the live ones.
        /// </summary>
        public void Emit(int count) { }
        public void Clear() { }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        float startedAt;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() { playing = false; }

        /// <summary>
        /// Unlike Unity, whose PlayOneShot leaves clip as it was, this replaces clip and restarts
        /// play. isPlaying here is worked out from Time.time and the clip's length.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot)
        {
            clip = oneShot;
            Play();
        }
    }

    public class SystemInfo
    {
        public static string operatingSystem { get { return "Linux (engine stand-in)"; } }
    }
}
