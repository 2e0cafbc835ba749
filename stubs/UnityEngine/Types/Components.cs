// Stand-in for Unity: Camera (orthographic screen/world math), Animator (parameter store), ParticleSystem, 2D colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> _all = new List<Camera>();

        public Camera()
        {
            lock (_all)
            {
                _all.Add(this);
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // The enabled camera tagged "MainCamera" that was made first.
        public static Camera main
        {
            get
            {
                lock (_all)
                {
                    _all.RemoveAll(c => c == null);
                    foreach (Camera c in _all)
                    {
                        if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera")
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        // Orthographic: the screen's height spans 2 * orthographicSize world units around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Mathf.Max(1, pixelHeight);
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x - pixelWidth / 2f) * unitsPerPixel,
                c.y + (position.y - pixelHeight / 2f) * unitsPerPixel,
                c.z + position.z);
        }
    }

    // Keeps the parameters the code sets; there are no clips, so nothing else changes. A copy made
    // by Instantiate starts with no parameters set, as a fresh animator does.
    public class Animator : Behaviour
    {
        private sealed class Parameters
        {
            internal readonly object owner;
                internal readonly Dictionary<int, int> ints = new Dictionary<int, int>();
            internal readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
            internal readonly HashSet<int> triggers = new HashSet<int>();

            internal Parameters(object owner)
            {
                this.owner = owner;
            }
        }

        private Parameters _parameters;

        Parameters P
        {
            get
            {
                if (_parameters == null || _parameters.owner != (object)this)
                {
                    _parameters = new Parameters(this);
                }
                return _parameters;
            }
        }

        // FNV-1a over the name's characters: equal names give equal hashes.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char ch in name ?? "")
                {
                    h = (h ^ ch) * 16777619;
                }
                return (int)h;
            }
        }

        public void SetBool(int id, bool value) { P.bools[id] = value; }

        public void SetInteger(int id, int value) { P.ints[id] = value; }

        public void SetTrigger(int id) { P.triggers.Add(id); }
    }

    public sealed class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying { get { return _playing; } }
        public bool enableEmission { get; set; } = true;

        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }
}
