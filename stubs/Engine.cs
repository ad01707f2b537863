// Stand-in for the engine's player loop and scene loading (UnityEngine.SceneManagement): the
// host-side part that loads a scene from a registered builder, runs frames and sends the engine's
// messages (Awake, Start, Update, contacts, OnBecameInvisible) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int activeScene;
        static readonly List<Object> doomed = new List<Object>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<SpriteRenderer> inView = new HashSet<SpriteRenderer>();
        static bool inFrame;
        static int? sceneToLoad;

        internal class Call
        {
            public MonoBehaviour owner;
            public string method;
            public float due, rate;
            public Call(MonoBehaviour owner, string method, float due, float rate) { this.owner = owner; this.method = method; this.due = due; this.rate = rate; }
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public float due;
            public bool realtime;
            public int frame;
        }

        /// <summary>The active scene objects, in creation order.</summary>
        public static IEnumerable<GameObject> Objects => scene.Where(g => !g.destroyed && g.activeInHierarchy).ToList();

        internal static object Send(Behaviour target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return null;
            // An exception from a message reaches the caller and ends the frame; Unity logs it and
            // goes on.
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        static void SendAll(GameObject g, string method, object arg = null)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, method, arg);
        }

        internal static void Step(Routine r)
        {
            bool more = r.body.MoveNext();
            if (!routines.Contains(r)) return;
            if (!more) { routines.Remove(r); return; }
            r.frame = Time.frameCount;
            r.realtime = r.body.Current is WaitForSecondsRealtime;
            r.due = r.body.Current switch
            {
                WaitForSeconds w => Time.time + w.seconds,
                WaitForSecondsRealtime w => Time.realtimeSinceStartup + w.seconds,
                _ => Time.time,
            };
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (inFrame) doomed.Add(obj); else Kill(obj);
        }

        static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                scene.Remove(g);
                foreach (var c in g.components) c.destroyed = true;
                invokes.RemoveAll(c => ReferenceEquals(c.owner.gameObject, g));
                routines.RemoveAll(r => ReferenceEquals(r.owner.gameObject, g));
            }
        }

        internal static void LoadScene(int index)
        {
            if (inFrame) { sceneToLoad = index; return; }
            foreach (var g in scene.ToList()) Kill(g);
            invokes.Clear();
            routines.Clear();
            touching.Clear();
            inView.Clear();
            activeScene = index;
            builders[index]();
            // Awake goes to each component in the scene, including those on inactive objects,
            // which Unity skips until activation.
            foreach (var b in scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()) Send(b, "Awake");
        }

        /// <summary>Runs frames for that much unscaled time, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * Application.frameRate);
            for (int i = 0; i < frames && !Application.quitting; i++) Frame();
        }

        /// <summary>One frame: time, input edges, contacts, Start/Update, invokes, coroutines,
        /// visibility, then the end-of-frame destroys and scene load.</summary>
        public static void Frame()
        {
            inFrame = true;
            // Each frame lasts exactly 1/frameRate of unscaled time; Unity measures the real frame
            // time.
            Time.unscaledDeltaTime = 1f / Application.frameRate;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;
            Time.frameCount++;
            Input.NextFrame();
            Contacts();

            var live = Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in live.Where(b => !b.started).ToList())
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in live.Where(b => !b.destroyed && b.isActiveAndEnabled)) Send(b, "Update");

            foreach (var c in invokes.Where(c => c.due <= Time.time).ToList())
            {
                if (!invokes.Contains(c)) continue;
                if (c.rate < 0) invokes.Remove(c); else c.due += c.rate;
                Send(c.owner, c.method);
            }

            foreach (var r in routines.ToList())
                if (routines.Contains(r) && r.frame < Time.frameCount && (r.realtime ? Time.realtimeSinceStartup : Time.time) >= r.due)
                    Step(r);

            Visibility();
            inFrame = false;
            foreach (var o in doomed.ToList()) Kill(o);
            doomed.Clear();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                LoadScene(index);
            }
        }

        /// <summary>
        /// Contacts come from bounds overlap alone: no Rigidbody2D is needed and nothing is pushed
        /// apart, unlike Unity's physics.
        /// </summary>
        static void Contacts()
        {
            var colliders = Objects.SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Bounds p = a.bounds, q = b.bounds;
                    if (a.gameObject != b.gameObject
                        && Math.Abs(p.center.x - q.center.x) < p.extents.x + q.extents.x
                        && Math.Abs(p.center.y - q.center.y) < p.extents.y + q.extents.y)
                        now.Add((a, b));
                }

            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)))
            {
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }

            // Only triggers get exit messages; OnCollisionExit2D is never sent, unlike Unity.
            foreach (var (a, b) in touching.Where(pair => !now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)))
            {
                if (a.gameObject != null) SendAll(a.gameObject, "OnTriggerExit2D", b);
                if (b.gameObject != null) SendAll(b.gameObject, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        static void Visibility()
        {
            var cam = Camera.main;
            if (cam == null) return;
            float halfHeight = cam.orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
            foreach (var g in Objects)
            {
                var sprite = g.GetComponent<SpriteRenderer>();
                if (sprite == null || !sprite.enabled) continue;
                var p = g.transform.position;
                var c = cam.transform.position;
                // Visibility tests the object's position against this one camera, not the
                // renderer's bounds as Unity does.
                if (Math.Abs(p.x - c.x) <= halfWidth && Math.Abs(p.y - c.y) <= halfHeight) inView.Add(sprite);
                else if (inView.Remove(sprite)) SendAll(g, "OnBecameInvisible");
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Host side: the builder that creates the scene of that build index.</summary>
        public static void Register(int buildIndex, Action builder) => Engine.builders[buildIndex] = builder;
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
