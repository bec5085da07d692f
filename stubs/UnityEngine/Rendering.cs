// Unity engine stand-in: Camera (fixed screen maths), renderers, Material, Shader, Sprite, TextMesh, ParticleSystem (values only, no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>
        /// With no enabled camera tagged MainCamera, this stub returns the first enabled camera it
        /// finds, whereas Unity returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var o in Engine.FindAll(typeof(Camera), false))
                {
                    var c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    first = first ?? c;
                }
                return first;
            }
        }

        float UnitsPerPixel(float dist) => orthographic ? 2f * orthographicSize / Screen.height : 2f * dist * (float)Math.Tan(fieldOfView * Math.PI / 360.0) / Screen.height;
        Vector2 FromCentre(Vector3 s) => new Vector2(s.x - Screen.width / 2f, s.y - Screen.height / 2f);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            // A z of 0 on a perspective camera is treated as the distance to the plane z = 0, and
            // camera rotation is ignored; Unity reads z as distance from the camera, gives the
            // camera position for 0, and applies rotation.
            float d = orthographic || position.z != 0 ? position.z : -c.z;
            Vector2 o = FromCentre(position) * UnitsPerPixel(d);
            return new Vector3(c.x + o.x, c.y + o.y, c.z + d);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var c = transform.position;
            if (orthographic) { var p = ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0)); return new Ray(p, Vector3.forward); }
            Vector2 o = FromCentre(pos) * UnitsPerPixel(1f);
            return new Ray(c, new Vector3(o.x, o.y, 1f));
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        Material shared, inst;
        public Material material
        {
            get { if (inst == null) shared = inst = shared != null ? new Material(shared) : new Material((Shader)null); return inst; }
            set { shared = inst = value; }
        }
        public Material sharedMaterial { get => shared; set { shared = value; inst = null; } }
        /// <summary>
        /// A fixed unit box at the transform position, where Unity uses the rendered geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        public bool flipX, flipY;
    }

    public class MeshRenderer : Renderer { }
    public class SpriteMask : Renderer { public Sprite sprite; }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
        public int fontSize;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public Color startColor = Color.white;
        internal float duration = 5f;
        bool playing = true;
        public MainModule main => new MainModule(this);
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) => this.ps = ps;
            public float duration { get => ps.duration; set => ps.duration = value; }
        }
    }

    public class Shader : Object
    {
        public Shader() { }
        /// <summary>
        /// An unknown name still yields a new shader here, whereas Unity returns null.
        /// </summary>
        public static Shader Find(string name) => new Shader { objName = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Vector2 mainTextureOffset;
        Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(Shader shader) { this.shader = shader; objName = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; objName = source.name; mainTextureOffset = source.mainTextureOffset;
            colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0f;
    }

    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
        public Vector2 pivot = new Vector2(50, 50);
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
        public float pixelsPerUnit = 100f;
        public Sprite() { }
        public Sprite(string name) => objName = name;
    }
}
