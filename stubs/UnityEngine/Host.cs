// Stand-in for the Unity engine, written for this project: the Unity player's part. It holds the scene,
// runs the frame loop (Awake, Start, physics, Update, coroutines, end of frame) and takes the host's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static int frame;
        internal static int sceneToLoad = -1;
        public static bool quit;

        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<string, List<GameObject>> tagged = new Dictionary<string, List<GameObject>>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<BoxCollider2D> colliders = new List<BoxCollider2D>();
        static readonly List<BoxCollider2D> bodies = new List<BoxCollider2D>();
        static readonly Dictionary<(int, int), List<BoxCollider2D>> grid = new Dictionary<(int, int), List<BoxCollider2D>>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const float cell = 5;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wakeAt;
        }

        /// <summary>Registers the code that builds a scene, as the editor's build settings list it</summary>
        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        /// <summary>Every object of the scene goes and the registered scene is built</summary>
        public static void Load(int index)
        {
            objects.ForEach(Gone);
            objects.Clear();
            tagged.Clear();
            behaviours.Clear();
            routines.Clear();
            colliders.Clear();
            bodies.Clear();
            grid.Clear();
            contacts.Clear();
            doomed.Clear();
            sceneToLoad = -1;
            scenes[index]();
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>Runs frames for that much game time, or until the program quits</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames && !quit; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            frame++;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    // Unity runs Awake as soon as an object is loaded or instantiated; here a
                    // behaviour of a newly built scene wakes only at the start of the next Step,
                    // unless AwakePending has already woken it.
                    Call(b, "Awake");
                }
            }
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Physics();
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, "Update");
                }
            }
            for (int i = 0; i < routines.Count; i++)
            {
                Routine r = routines[i];
                if (r.owner.destroyed)
                {
                    r.body = null;
                }
                else if (r.body != null && Time.timeAsDouble >= r.wakeAt)
                {
                    Advance(r);
                }
            }
            routines.RemoveAll(r => r.body == null);
            EndOfFrame();
        }

        /// <summary>Presses a game object with the mouse: its behaviours' OnMouseDown runs</summary>
        public static void Press(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.enabled && go.activeInHierarchy)
                {
                    // Unity sends OnMouseDown only to an object whose collider is under the
                    // pointer; this host calls it on each enabled behaviour of the object, with no
                    // collider or raycast.
                    Call(b, "OnMouseDown");
                }
            }
        }

        /// <summary>Clicks the button of the game object with that name, if a player could</summary>
        public static bool Click(string objectName)
        {
            foreach (GameObject go in objects.ToArray())
            {
                Button button = go.GetComponent<Button>();
                if (go.name == objectName && button != null && Visible(button))
                {
                    try
                    {
                        button.onClick.Invoke();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>Every Text on the screen</summary>
        public static List<Text> VisibleTexts()
        {
            List<Text> texts = new List<Text>();
            foreach (GameObject go in objects)
            {
                Text text = go.GetComponent<Text>();
                if (text != null && Visible(text))
                {
                    texts.Add(text);
                }
            }
            return texts;
        }

        static bool Visible(Behaviour ui)
        {
            if (!ui.enabled || !ui.gameObject.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = ui.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.gameObject.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    return false;
                }
            }
            return true;
        }

        internal static List<GameObject> Tagged(string tag)
        {
            if (!tagged.TryGetValue(tag, out List<GameObject> list))
            {
                list = new List<GameObject>();
                tagged[tag] = list;
            }
            return list;
        }

        internal static void Attach(Component c)
        {
            if (c is MonoBehaviour b && (Method(b, "Awake") != null || Method(b, "Start") != null || Method(b, "Update") != null))
            {
                behaviours.Add(b);
            }
            else if (c is BoxCollider2D box)
            {
                colliders.Add(box);
            }
        }

        internal static void AwakePending(List<Component> components)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    r.body = null;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                r.body = null;
                return;
            }
            double wait = r.body.Current is WaitForSeconds w ? w.seconds : 0;
            r.wakeAt = Time.timeAsDouble + Math.Max(wait, Time.deltaTime) - 1e-6;
        }

        static MethodInfo Method(MonoBehaviour b, string methodName)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo m))
            {
                m = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, methodName)] = m;
            }
            return m;
        }

        /// <summary>Calls a script's message; what it throws is written to standard error and the frame goes on</summary>
        static void Call(MonoBehaviour b, string methodName, params object[] args)
        {
            MethodInfo m = Method(b, methodName);
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        /// <summary>
        /// A body's box that starts to overlap another collider's box calls OnCollisionEnter2D on both objects.
        /// Colliders without a body stand still, so they are looked up through a grid.
        /// </summary>
        static void Physics()
        {
            foreach (BoxCollider2D box in colliders)
            {
                // Each collider is sorted once, on the first physics step after it is attached, so
                // a Rigidbody2D added later, or a collider without one that then moves, is not
                // seen again, unlike Unity, which tracks both.
                if (box.gameObject.GetComponent<Rigidbody2D>() != null)
                {
                    bodies.Add(box);
                }
                else
                {
                    foreach ((int, int) key in Cells(box))
                    {
                        if (!grid.TryGetValue(key, out List<BoxCollider2D> list))
                        {
                            list = new List<BoxCollider2D>();
                            grid[key] = list;
                        }
                        list.Add(box);
                    }
                }
            }
            colliders.Clear();

            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            foreach (BoxCollider2D body in bodies)
            {
                if (!body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach ((int, int) key in Cells(body))
                {
                    if (grid.TryGetValue(key, out List<BoxCollider2D> list))
                    {
                        foreach (BoxCollider2D other in list)
                        {
                            Touch(body, other, now);
                        }
                    }
                }
            }
            for (int i = 0; i < bodies.Count; i++)
            {
                for (int j = 0; j < i && bodies[i].gameObject.activeInHierarchy; j++)
                {
                    Touch(bodies[i], bodies[j], now);
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in now)
            {
                if (!contacts.Contains((a, b)))
                {
                    foreach (Component c in a.gameObject.components.Concat(b.gameObject.components).ToArray())
                    {
                        if (c is MonoBehaviour m)
                        {
                            // Unity passes a Collision2D filled with the other collider, contact
                            // points and velocities; here each call gets an empty one.
                            Call(m, "OnCollisionEnter2D", new Collision2D());
                        }
                    }
                }
            }
            contacts = now;
        }

        static void Touch(BoxCollider2D a, BoxCollider2D b, HashSet<(BoxCollider2D, BoxCollider2D)> now)
        {
            Vector3 pa = a.transform.position;
            Vector3 pb = b.transform.position;
            // Unity's BoxCollider2D also has an offset and scales with its transform; this test
            // uses only the position and size, and boxes whose edges just meet do not count as
            // touching.
            if (b.gameObject.activeInHierarchy
                && Math.Abs(pa.x - pb.x) < (a.size.x + b.size.x) / 2
                && Math.Abs(pa.y - pb.y) < (a.size.y + b.size.y) / 2)
            {
                now.Add((a, b));
            }
        }

        static IEnumerable<(int, int)> Cells(BoxCollider2D box)
        {
            Vector3 p = box.transform.position;
            for (int x = (int)Math.Floor((p.x - box.size.x / 2) / cell); x <= (int)Math.Floor((p.x + box.size.x / 2) / cell); x++)
            {
                for (int y = (int)Math.Floor((p.y - box.size.y / 2) / cell); y <= (int)Math.Floor((p.y + box.size.y / 2) / cell); y++)
                {
                    yield return (x, y);
                }
            }
        }

        static void Gone(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
        }

        /// <summary>Destroyed objects go, then a scene asked for is loaded</summary>
        static void EndOfFrame()
        {
            if (doomed.Count > 0)
            {
                doomed.ForEach(Gone);
                doomed.Clear();
                objects.RemoveAll(go => go.destroyed);
                foreach (List<GameObject> list in tagged.Values)
                {
                    list.RemoveAll(go => go.destroyed);
                }
                behaviours.RemoveAll(b => b.destroyed);
                bodies.RemoveAll(b => b.destroyed);
            }
            if (sceneToLoad >= 0)
            {
                Load(sceneToLoad);
            }
        }
    }
}
