// Stand-in for the Unity engine (UnityEngine): renderers, meshes, materials, sprites, particle systems and Gizmos, holding the values the code sets. Nothing is drawn. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Sprite : Object { }

    public partial class Material : Object
    {
        readonly Dictionary<string, (Vector2 offset, Vector2 scale)> textures = new Dictionary<string, (Vector2, Vector2)>();
        (Vector2 offset, Vector2 scale) Get(string name) => textures.TryGetValue(name, out var v) ? v : (Vector2.zero, Vector2.one);
        public void SetTextureOffset(string name, Vector2 value) => textures[name] = (value, Get(name).scale);
        public void SetTextureScale(string name, Vector2 value) => textures[name] = (Get(name).offset, value);
    }

    /// <summary>A Renderer is a Component (not a Behaviour) with its own enabled flag, as in the engine.</summary>
    public partial class Renderer : Component
    {
        [SerializeField] Material _sharedMaterial;
        public bool enabled { get; set; } = true;
        /// <summary>A default material is made on first use; clones of the object share it, as they share the asset.</summary>
        public Material sharedMaterial { get => _sharedMaterial ??= new Material { name = "Default-Material" }; set => _sharedMaterial = value; }
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public partial class MeshRenderer : Renderer { }

    public partial class TrailRenderer : Renderer { public void Clear() { } }

    public partial class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] positions = new Vector3[2];
        public int positionCount { set => System.Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public partial class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public partial class MeshFilter : Component
    {
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
        public Mesh sharedMesh { get; set; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>No particles are simulated: the system keeps whether it plays and its module settings.</summary>
    public partial class ParticleSystem : Component
    {
        [SerializeField] float _duration = 5f, _startLifetime = 5f;
        [SerializeField] int _maxParticles = 1000;
        [SerializeField] bool _emission = true;

        internal bool isPlaying;

        public void Play(bool withChildren = true)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
                if (p.gameObject.activeInHierarchy) p.isPlaying = true;
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.isPlaying = false;
        }

        /// <summary>Copies the live particles into the array and returns their count: none are simulated, so 0.</summary>
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public partial struct Particle
        {
            public Vector3 position { get; }
            internal Vector3 velocity0;
            public Vector3 velocity { set => velocity0 = value; }
        }

        public partial struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps._duration; set => ps._duration = value; }
            public float startLifetime { set => ps._startLifetime = value; }
            public int maxParticles => ps._maxParticles;
        }

        public partial struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps._emission; set => ps._emission = value; }
        }
    }

    public static partial class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
