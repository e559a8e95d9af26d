// Stand-in for the Unity engine: the host's frame loop, time, input, sound, materials and the
// inspector's attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's part: runs the frames of the scene and empties it.
    /// </summary>
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static HashSet<(int, int)> _touching = new HashSet<(int, int)>();

        /// <summary>
        /// One frame of the given length: Awake and Start where due, Update, due invokes, moving
        /// bodies, then OnTriggerEnter for boxes that start to overlap.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour script in _Scripts())
                if (!script.awoken && script.gameObject.activeInHierarchy)
                {
                    script.awoken = true;
                    _Send(script, "Awake");
                }

            foreach (MonoBehaviour script in _Scripts())
                if (!script.started && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    _Send(script, "Start");
                }

            foreach (MonoBehaviour script in _Scripts())
                if (script.gameObject.activeInHierarchy)
                    _Send(script, "Update");

            foreach (Invocation invocation in invokes.ToArray())
                for (; invocation.due <= Time.time && !invocation.target.gameObject.destroyed; invocation.due += invocation.rate)
                {
                    _Send(invocation.target, invocation.method);
                    if (invocation.rate > 0.0f)
                        continue;

                    invokes.Remove(invocation);
                    break;
                }

            foreach (GameObject body in objects.Where(o => o.activeInHierarchy))
            {
                Rigidbody rigidbody = body.GetComponent<Rigidbody>();
                if (rigidbody != null && !rigidbody.isKinematic)
                    body.transform.position = body.transform.position + rigidbody.velocity * Time.deltaTime;
            }

            BoxCollider[] boxes = Colliders().ToArray();
            HashSet<(int, int)> touching = new HashSet<(int, int)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                    if (boxes[i].Overlaps(boxes[j]))
                    {
                        (int, int) pair = (Math.Min(boxes[i].id, boxes[j].id), Math.Max(boxes[i].id, boxes[j].id));
                        touching.Add(pair);
                        if (_touching.Contains(pair))
                            continue;

                        foreach (MonoBehaviour script in boxes[i].gameObject.components.OfType<MonoBehaviour>().ToArray())
                            _Send(script, "OnTriggerEnter", boxes[j]);
                        foreach (MonoBehaviour script in boxes[j].gameObject.components.OfType<MonoBehaviour>().ToArray())
                            _Send(script, "OnTriggerEnter", boxes[i]);
                    }
            _touching = touching;

            objects.RemoveAll(o => _Destroyed(o.transform));
            invokes.RemoveAll(i => _Destroyed(i.target.transform));
        }

        /// <summary>
        /// Removes every object, pending invoke and contact, and sets time back to its start.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            invokes.Clear();
            _touching.Clear();
            Time.time = 0.0f;
            Time.deltaTime = 0.0f;
            Time.timeScale = 1.0f;
        }

        internal static IEnumerable<BoxCollider> Colliders()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).Where(b => b.enabled);
        }

        private static bool _Destroyed(Transform transform)
        {
            return transform.gameObject.destroyed || (transform.parent != null && _Destroyed(transform.parent));
        }

        private static MonoBehaviour[] _Scripts()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
        }

        /// <summary>
        /// Calls the script's method of that name, private or not, as the engine's messages do; an
        /// exception is logged and the frame goes on.
        /// </summary>
        private static void _Send(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException ex)
            {
                Console.Error.WriteLine(ex.InnerException);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// The last frame's length, scaled by timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }

        /// <summary>
        /// Scaled game time since the scene started.
        /// </summary>
        public static float time { get; internal set; }

        public static float timeScale { get; set; } = 1.0f;
    }

    public static class Input
    {
        /// <summary>
        /// The phone's tilt; set by the host.
        /// </summary>
        public static Vector3 acceleration { get; set; }
    }

    public class Material : Object
    {
        public Color color;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    /// <summary>
    /// Plays no sound. With no clip to run out, a source that does not loop counts as playing for
    /// one second of game time after Play.
    /// </summary>
    public class AudioSource : Component
    {
        private float _volume = 1.0f;
        private float _playedAt = float.NegativeInfinity;

        public bool loop;

        public float volume
        {
            get { return _volume; }
            set { _volume = Math.Max(0.0f, Math.Min(1.0f, value)); }
        }

        public bool isPlaying
        {
            get { return Time.time - _playedAt < (loop ? float.PositiveInfinity : 1.0f); }
        }

        public void Play()
        {
            _playedAt = Time.time;
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }
}
