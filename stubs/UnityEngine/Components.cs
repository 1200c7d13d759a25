// Stand-in for Unity's built-in components and assets: Camera, Physics, BoxCollider, Canvas,
// CanvasGroup, Renderer, SpriteRenderer, Sprite, Texture2D, AudioSource, AudioClip, Font.
namespace UnityEngine
{
    // Screen point == world x/y: rays start at z = -1000 and point along +z.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.All())
                {
                    Camera c = go.activeInHierarchy && go.tag == "MainCamera" ? go.GetComponent<Camera>() : null;
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, -1000), Vector3.forward);
        /// <summary>
        /// The z is always 0 in this stub, while Unity gives the point's distance from the camera
        /// in world units.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x, position.y, 0);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        // The nearest enabled BoxCollider on an active object whose x/y box the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity)
        {
            hit = default;
            if (ray.direction.z == 0)
                return false;
            foreach (GameObject go in Host.All())
            {
                BoxCollider box = go.activeInHierarchy ? go.GetComponent<BoxCollider>() : null;
                if (box == null || !box.enabled)
                    continue;
                // The box is taken as aligned to the world axes, so the object's rotation is
                // ignored, unlike Unity, where a BoxCollider turns with its transform.
                Vector3 c = go.transform.TransformPoint(box.center), s = Vector3.Scale(box.size, go.transform.lossyScale);
                float d = (c.z - Mathf.Abs(s.z) / 2 - ray.origin.z) / ray.direction.z;
                Vector3 p = ray.origin + ray.direction * d;
                if (d < 0 || d >= maxDistance || Mathf.Abs(p.x - c.x) > Mathf.Abs(s.x) / 2 || Mathf.Abs(p.y - c.y) > Mathf.Abs(s.y) / 2)
                    continue;
                maxDistance = d;
                hit = new RaycastHit { collider = box };
            }
            return hit.collider != null;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored in this stub, while Unity stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat
    {
        RGB24, RGBA32, ARGB32
    }

    // Keeps the image file's bytes; the size comes from the PNG (or JPEG) header.
    public sealed class Texture2D : Texture
    {
        public TextureFormat format = TextureFormat.RGBA32;
        byte[] data;

        Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] bytes)
        {
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = Int(bytes, 16, 4);
                height = Int(bytes, 20, 4);
                format = TextureFormat.ARGB32;
                data = bytes;
                return true;
            }
            for (int i = 2; bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8 && i + 9 < bytes.Length && bytes[i] == 0xFF; i += 2 + Int(bytes, i + 2, 2))
            {
                int m = bytes[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    height = Int(bytes, i + 5, 2);
                    width = Int(bytes, i + 7, 2);
                    format = TextureFormat.RGB24;
                    data = bytes;
                    return true;
                }
            }
            return false;
        }

        static int Int(byte[] b, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++)
                v = v << 8 | b[at + i];
            return v;
        }

        /// <summary>
        /// This returns the loaded file's bytes as they are, so a JPEG comes back as JPEG and a
        /// texture made with the width and height constructor gives null, while Unity encodes the
        /// pixels as a new PNG.
        /// </summary>
        public byte[] EncodeToPNG() => data;
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class Font : Object
    {
    }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    // PlayOneShot reports "Sound <clip>" when it can be heard.
    public sealed class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool mute, loop;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip != null && enabled && gameObject.activeInHierarchy && !mute && volume * volumeScale > 0)
                Host.Report("Sound " + clip.name);
        }
    }
}
