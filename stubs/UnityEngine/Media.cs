// Stand-in for the Unity engine, not the real engine: silent sound, plain looks and terrain data.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// Only the name and length are kept: channels and stream are ignored and no samples are
        /// stored, whereas a Unity clip holds sample data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        bool playing, paused;
        double startedAt, pausedAt;

        /// <summary>A clip plays for its length, or until stopped when it loops.</summary>
        public bool isPlaying => playing && !paused && clip is not null && (loop || Engine.now - startedAt < clip.length);

        /// <summary>
        /// Playing time here ignores pitch; in Unity a pitch of 2 ends a clip in half its length.
        /// </summary>
        public void Play() { playing = true; paused = false; startedAt = Engine.now; }
        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Engine.now;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt += Engine.now - pausedAt;
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material(string name) => this.name = name;
        public Material(Material source) : this(source.name) => color = source.color;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        [NonSerialized] bool ownsMaterial;

        /// <summary>The renderer's own copy of its material.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial && sharedMaterial is not null) sharedMaterial = new Material(sharedMaterial);
                ownsMaterial = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = true;
            }
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class TerrainData : Object
    {
        public Vector3 size { get; set; }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }
}
