// Stand-in for the Unity engine (UnityEngine): camera, sprites, textures, materials, particles, audio and
// 2D physics. Nothing is drawn or heard: each keeps the state that the scripts set and read.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Engine.AllComponents().OfType<Camera>().FirstOrDefault(c => c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
            (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3((d.x / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, (d.y / (2 * orthographicSize) + 0.5f) * Screen.height, d.z);
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width, rect.height) / pixelsPerUnit);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            if (texture == null || rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Debug.LogError("Could not create sprite: the rectangle lies outside the texture");
                return null;
            }
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader.name; }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        public Color color = Color.white;
        public Material material = new Material(Shader.Find("Sprites/Default"));
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Bounds bounds => new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale));
    }

    /// <summary>Alive for duration seconds after it plays; it plays when it wakes.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float startTime = float.NaN;
        void Awake() => Play();
        public void Play() => startTime = Time.time;
        public bool IsAlive() => Time.time < startTime + duration;
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(offset, scale),
                    new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y)));
            }
        }
    }

    public static class Physics2D
    {
        /// <summary>The enabled colliders of active objects over the point, nearest the camera (lowest z) first.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point) => Engine.AllComponents().OfType<Collider2D>()
            .Where(c => c.enabled && c.bounds.Contains2D(point)).OrderBy(c => c.transform.position.z).ToArray();

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPointAll(point).FirstOrDefault();
    }
}
