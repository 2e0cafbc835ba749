// Stand-in for Unity: Renderer, SpriteRenderer, Sprite, Material, Shader, SortingGroup (state only, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        private Rect _rect;

        /// <summary>
        /// Unity's Sprite has no public constructor and sprites are made through Sprite.Create;
        /// both constructors here exist only in this stub.
        /// </summary>
        public Sprite()
        {
        }

        public Sprite(string name, Rect rect)
        {
            this.name = name;
            _rect = rect;
        }

        public Rect rect { get { return _rect; } }
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        // Ids are handed out in the order the names are first seen; equal names give equal ids.
        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                int id;
                if (!_ids.TryGetValue(name, out id))
                {
                    id = _ids.Count + 1;
                    _ids[name] = id;
                }
                return id;
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Vector4> _vectors = new Dictionary<int, Vector4>();
        private string[] _keywords = new string[0];

        /// <summary>
        /// Unity's Material has no parameterless constructor; here it makes a material with no
        /// shader and no properties.
        /// </summary>
        public Material()
        {
        }

        // A copy of the source's name and property values.
        public Material(Material source)
        {
            if (!ReferenceEquals(source, null))
            {
                name = source.name;
                foreach (KeyValuePair<int, float> p in source._floats)
                {
                    _floats[p.Key] = p.Value;
                }
                foreach (KeyValuePair<int, Vector4> p in source._vectors)
                {
                    _vectors[p.Key] = p.Value;
                }
                _keywords = (string[])source._keywords.Clone();
            }
        }

        public string[] shaderKeywords
        {
            get { return (string[])_keywords.Clone(); }
            set { _keywords = value != null ? (string[])value.Clone() : new string[0]; }
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { _floats[nameID] = value; }

        public void SetVector(int nameID, Vector4 value) { _vectors[nameID] = value; }
    }

    public class Renderer : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get; set; } = Color.white;
    }

    public interface ICanvasRaycastFilter
    {
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}
