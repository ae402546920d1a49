// Stand-in for the Unity engine's built-in components and assets: cameras, canvases, renderers, animators,
// textures, sprites, materials and fonts keep their values and draw nothing; a Texture2D keeps its pixels and
// encodes them for real (through SkiaSharp); reading the screen gives blank pixels.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Unity's default vertical field of view, 60 degrees: the tangent of its half.
        const float HalfFieldOfViewTan = 0.57735027f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var c = go.GetComponent<Camera>();
                    if (c != null) return c;
                }
                return null;
            }
        }

        /// <summary>Viewport coordinates (0..1, z = distance along the view) of a world point, by a perspective projection.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = transform.InverseTransformPoint(p);
            float h = HalfFieldOfViewTan * local.z;
            if (Mathf.Abs(h) < 1e-6f) h = 1e-6f;
            return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfFieldOfViewTan * v.z;
            return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public bool overrideSorting;
        public int sortingOrder;
        public int sortingLayerID;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played, as Unity's Animator would enter it.</summary>
        public string CurrentState { get; private set; }
        public void Play(string stateName) { CurrentState = stateName; }
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public Material material { get { return _material ?? (_material = new Material()); } }
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public Color startColor = Color.white, endColor = Color.white;
        public AnimationCurve widthCurve = new AnimationCurve();

        public int positionCount
        {
            get { return positions.Count; }
            set { while (positions.Count < value) positions.Add(Vector3.zero); if (positions.Count > value) positions.RemoveRange(value, positions.Count - value); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    /// <summary>The stand-in has no meshes: a mesh collider is the unit quad in its local XY plane (Unity's Quad,
    /// facing local -Z), and a ray that hits it gets the texture coordinate of the point.</summary>
    public class MeshCollider : Collider { }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 _direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }
        public Vector3 direction { get { return _direction; } }
    }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
        public Vector2 textureCoord;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>The nearest collider the ray meets within maxDistance: enabled, not a trigger, on an active object on
        /// a layer in the mask. As in Unity, a box or sphere the ray starts inside is not hit, a mesh collider is hit
        /// from its front only, and only a mesh collider gives a texture coordinate.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Hit(c, ray, out var hit) && hit.distance <= maxDistance && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        static bool Hit(Collider c, Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { collider = c };
            var t = c.transform;
            if (c is SphereCollider sphere)
            {
                var s = t.lossyScale;
                float r = sphere.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                var oc = ray.origin - t.TransformPoint(sphere.center);
                float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r;
                if (q <= 0f || b > 0f || b * b - q < 0f) return false;
                hit.distance = -b - Mathf.Sqrt(b * b - q);
                return true;
            }
            // Boxes and quads are met in the collider's own space, where the ray keeps its world distances.
            var o = t.InverseTransformPoint(ray.origin);
            var d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            if (c is BoxCollider box)
            {
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float min = box.center[i] - box.size[i] / 2f, max = box.center[i] + box.size[i] / 2f;
                    if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < min || o[i] > max) return false; continue; }
                    float t0 = (min - o[i]) / d[i], t1 = (max - o[i]) / d[i];
                    if (t0 > t1) { var x = t0; t0 = t1; t1 = x; }
                    if (t0 > enter) enter = t0;
                    exit = Mathf.Min(exit, t1);
                }
                if (enter > exit || enter < 0f) return false;
                hit.distance = enter;
                return true;
            }
            if (c is MeshCollider)
            {
                if (d.z <= 0f) return false;
                float at = -o.z / d.z;
                var p = o + d * at;
                if (at < 0f || Mathf.Abs(p.x) > 0.5f || Mathf.Abs(p.y) > 0.5f) return false;
                hit.distance = at;
                hit.textureCoord = new Vector2(p.x + 0.5f, p.y + 0.5f);
                return true;
            }
            return false;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string name) { return props.TryGetValue(name, out var v) && v is T t ? t : default(T); }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST_offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { props[name + "_ST_scale"] = value; }
    }

    public class Font : Object { }

    public class Sprite : Object { }

    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Color[] pixels;

        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            base.width = width; base.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        /// <summary>Reading the screen: nothing is rendered, so the pixels read are blank (transparent black).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.clear);
        }

        public void Apply() { }

        internal byte[] Encode(SKEncodedImageFormat format, int quality)
        {
            using (var bmp = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul)))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        bmp.SetPixel(x, height - 1 - y, new SKColor(c.r, c.g, c.b, c.a));
                    }
                using (var data = bmp.Encode(format, quality)) return data.ToArray();
            }
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex) { return tex.Encode(SKEncodedImageFormat.Png, 100); }
        public static byte[] EncodeToJPG(this Texture2D tex) { return tex.Encode(SKEncodedImageFormat.Jpeg, 75); }
    }

    /// <summary>Reads a local file or file:// URL at once; no network.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception ex) { bytes = new byte[0]; error = ex.Message; }
        }

        public byte[] bytes { get; }
        public string error { get; }
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
    }
}
