// Stand-in for UnityEngine's asset and rendering types (Texture, Material, Shader, Renderer, Mesh,
// animation types, AudioSource and AudioClip). They keep what is set on them; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture { }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> properties = new Dictionary<int, object>();
        public int renderQueue { get; set; }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int id, float value) { properties[id] = value; }
        public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int id, Texture value) { properties[id] = value; }
        public void SetTextureOffset(string name, Vector2 value) { properties[Shader.PropertyToID(name + "_ST")] = value; }

        public Texture GetTexture(int id) { return Get(id) as Texture; }
        public float GetFloat(string name) { return (float?)Get(Shader.PropertyToID(name)) ?? 0f; }
        public Vector2 GetTextureOffset(string name) { return (Vector2?)Get(Shader.PropertyToID(name + "_ST")) ?? Vector2.zero; }

        object Get(int id) { object value; properties.TryGetValue(id, out value); return value; }
    }

    public class Renderer : Behaviour
    {
        Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        /// <summary>
        /// Both properties return one shared material here, unlike Unity, where reading material
        /// first makes a copy of the shared material so that changes stay on this renderer.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh mesh { get { return _mesh ?? (_mesh = new Mesh()); } set { _mesh = value; } }
    }

    public class Animator : Behaviour { }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Returns true and plays nothing in this stub, unlike Unity, whose Play returns false when
        /// there is no clip it can play.
        /// </summary>
        public bool Play() { return true; }
    }

    public enum WrapMode { Loop = 2 }

    /// <summary>A straight curve between two keys, as Linear makes it; with no keys, as a bare scene holds it, it evaluates to 0.</summary>
    public class AnimationCurve
    {
        float _timeStart, _valueStart, _timeEnd, _valueEnd;

        public WrapMode postWrapMode { get; set; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { _timeStart = timeStart, _valueStart = valueStart, _timeEnd = timeEnd, _valueEnd = valueEnd };
        }

        public float Evaluate(float time)
        {
            float length = _timeEnd - _timeStart;
            if (length <= 0f) return _valueStart;
            if (time > _timeEnd && postWrapMode == WrapMode.Loop) time = _timeStart + (time - _timeStart) % length;
            return Mathf.Lerp(_valueStart, _valueEnd, (time - _timeStart) / length);
        }
    }
}

namespace UnityEngine
{
    public class AudioClip : Object { }

    /// <summary>Stands in for the sound device: it keeps the clip, loop flag and volume, and plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }
}
