// Stand-in for the engine's built-in components and assets, kept as plain state: Camera,
// renderers, particles, 2D colliders, audio, sprites, shaders and materials. Nothing is drawn or
// heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5;

        /// <summary>
        /// Returns the first Camera in the scene whatever its tag; Unity returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfHeight = orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(transform.position.x + (2 * p.x / Screen.width - 1) * halfWidth,
                transform.position.y + (2 * p.y / Screen.height - 1) * halfHeight, p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public Gradient colorOverLifetimeColor = new Gradient();

        public MainModule main => new MainModule { system = this };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;
            public Gradient color { get => system.colorOverLifetimeColor; set => system.colorOverLifetimeColor = value; }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        protected abstract Vector2 halfSize { get; }

        /// <summary>
        /// Ignores rotation and the collider's offset; Unity's bounds enclose the rotated, offset
        /// shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.localScale;
                var h = halfSize;
                return new Bounds(transform.position, new Vector3(2 * h.x * Math.Abs(s.x), 2 * h.y * Math.Abs(s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        protected override Vector2 halfSize => size * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        protected override Vector2 halfSize => new Vector2(radius, radius);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float pitch = 1;
        /// <summary>
        /// Nothing clears isPlaying when a clip ends, unlike Unity.
        /// </summary>
        public bool isPlaying;
        bool paused;

        public void Play() { isPlaying = true; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
    }

    public class AudioClip : Object
    {
        public float length;
        /// <summary>
        /// Unity's AudioClip has no public constructor.
        /// </summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();

        /// <summary>Host side: loads a shader under that name.</summary>
        public static Shader Load(string name) => loaded[name] = new Shader { name = name };
        public static Shader Find(string name) => loaded.TryGetValue(name, out var s) ? s : null;
    }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader.name; }
    }
}
