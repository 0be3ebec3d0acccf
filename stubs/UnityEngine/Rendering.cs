// Stand-in for UnityEngine's renderers, camera, materials, textures, sprites and canvas parts: values held, nothing drawn; the camera does orthographic maths from its transform and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        bool ownMat;
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get => mat; set { mat = value; ownMat = false; } }
        // Like Unity, the first read of material gives this renderer its own copy of the shared one.
        public Material material
        {
            get { if (!ownMat) { mat = mat != null ? new Material(mat) : new Material(); ownMat = true; } return mat; }
            set { mat = value; ownMat = true; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => System.Array.Resize(ref points, System.Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < points.Length; i++) points[i] = positions[i]; }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
        /// <summary>
        /// This empty body does nothing, because no trail points are ever recorded. Unity's Clear
        /// removes every point the trail has laid down.
        /// </summary>
        public void Clear() { }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }
        /// <summary>
        /// This is read-only here and always follows Screen. Unity's Camera.aspect can also be set.
        /// </summary>
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        // First enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            // When no enabled camera is tagged MainCamera, Unity gives null. This stub falls back
            // to the first enabled camera instead.
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if ((object)first == null) first = c;
                }
                return first;
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / System.Math.Max(1, Screen.width), position.y / System.Math.Max(1, Screen.height), position.z);

        /// <summary>
        /// This always maps as an orthographic camera facing along +z and ignores the camera's
        /// rotation. Unity applies the camera's full transform and projection.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 o = transform.position;
            return new Vector3(o.x + (position.x * 2f - 1f) * orthographicSize * aspect, o.y + (position.y * 2f - 1f) * orthographicSize, o.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        Shader() { }
        public static int PropertyToID(string property)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(property, out int id)) ids[property] = id = ids.Count + 1;
                return id;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<int, float> floats = new Dictionary<int, float>();
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Texture mainTexture { get; set; }
        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            floats = new Dictionary<int, float>(source.floats);
        }
        public void SetFloat(string property, float value) => SetFloat(Shader.PropertyToID(property), value);
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal Texture() { }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
    }

    public enum TextureFormat { RGBAHalf = 17 }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }

    public static class Graphics
    {
        /// <summary>
        /// This empty body leaves dest unchanged. Unity's Blit copies source into dest, through mat
        /// when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat = null) { }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is always true here. In Unity the answer depends on the graphics device.
        /// </summary>
        public static bool SupportsTextureFormat(TextureFormat format) => true;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasRenderer : Component
    {
        float alpha = 1f;
        public void SetAlpha(float alpha) => this.alpha = alpha;
        public float GetAlpha() => alpha;
    }
}
