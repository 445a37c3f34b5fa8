// Engine stand-in, not the engine: cameras, renderers, assets, animator, 2D physics and audio,
// with only the members that the game's scripts, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Host.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - .5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - .5f) * 2 * orthographicSize, c.z + p.z);
        }

        internal bool Sees(Bounds b) => GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(this), b);
    }

    public static class GeometryUtility
    {
        /// <summary>The four side planes of an orthographic view, normals pointing inward.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var c = camera.transform.position;
            float h = camera.orthographicSize, w = h * camera.aspect;
            // Only the four side planes are returned, while Unity's CalculateFrustumPlanes returns
            // six, including near and far, so depth never hides anything here.
            return new[]
            {
                new Plane(new Vector3(1, 0, 0), w - c.x), new Plane(new Vector3(-1, 0, 0), w + c.x),
                new Plane(new Vector3(0, 1, 0), h - c.y), new Plane(new Vector3(0, -1, 0), h + c.y),
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) => planes.All(p =>
        {
            var n = p.normal;
            float x = n.x >= 0 ? bounds.max.x : bounds.min.x, y = n.y >= 0 ? bounds.max.y : bounds.min.y;
            return n.x * x + n.y * y + p.distance >= 0;
        });
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingLayerID, sortingOrder;
        [NonSerialized] internal bool seen;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal Bounds Box(Vector3 min, Vector3 max) => new Bounds(
            transform.position + Vector3.Scale((min + max) * .5f, transform.lossyScale),
            Vector3.Scale(max - min, transform.lossyScale));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public override Bounds bounds => sprite ? Box(sprite.bounds.min, sprite.bounds.max) : base.bounds;
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var v = GetComponent<MeshFilter>()?.mesh?.vertices;
                if (v == null || v.Length == 0) return base.bounds;
                return Box(new Vector3(v.Min(p => p.x), v.Min(p => p.y), v.Min(p => p.z)),
                    new Vector3(v.Max(p => p.x), v.Max(p => p.y), v.Max(p => p.z)));
            }
        }
    }

    public class MeshFilter : Component { public Mesh mesh; }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        string _text = "";
        public string text { get => _text; set { if (_text != value) Host.Print(name + ": " + value); _text = value; } }
    }

    public class Sprite : Object
    {
        public readonly Bounds bounds;
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
        }
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Clip events the host gives: at that time after the object wakes, the function is
        /// called on the object's scripts.</summary>
        public List<(float time, string function)> events = new List<(float, string)>();
        [NonSerialized] internal float time;
        [NonSerialized] Dictionary<string, bool> values = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetTrigger(string name) => values[name] = true;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && v;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// The collider's shape is the renderer's bounds, or a point when there is no renderer. In
        /// Unity, a Collider2D has its own box, circle or other shape.
        /// </summary>
        internal Bounds Box => GetComponent<Renderer>()?.bounds ?? new Bounds(transform.position, Vector3.zero);
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// No gravity is applied here: velocity changes only through AddForce. In Unity, a
        /// Rigidbody2D falls under gravity by default.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity = (Vector3)velocity + (Vector3)force * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        float _volume = 1;
        [NonSerialized] bool playing;

        public float volume
        {
            get => _volume;
            set { if (playing && _volume != value) Played(clip, value); _volume = value; }
        }

        internal override void OnWake() { if (playOnAwake) Play(); }

        public void Play()
        {
            if (!clip) return;
            playing = true;
            Played(clip, _volume);
        }

        public void Stop()
        {
            if (playing) Host.Print("Sound stopped: " + clip.name);
            playing = false;
        }

        /// <summary>
        /// Only the volume scale is printed, while Unity plays a one-shot at the source's volume
        /// times that scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => Played(clip, volumeScale);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) => Played(clip, volume);
        static void Played(AudioClip clip, float volume) => Host.Print("Sound: " + clip.name + " (volume " + volume + ")");
    }
}
