// Stand-in for the Unity engine's player loop: the host calls Step to run one frame of the loaded scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(float time, MonoBehaviour script, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static bool inFrame;
        static readonly Dictionary<GameObject, float> doomed = new Dictionary<GameObject, float>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<string> logged = new HashSet<string>();
        static List<(BoxCollider2D, BoxCollider2D)> touching = new List<(BoxCollider2D, BoxCollider2D)>();

        // Time advances; scripts start; bodies move; trigger messages; Update; due Invokes; destroyed objects go; a requested scene loads.
        public static void Step(float deltaTime)
        {
            inFrame = true;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            List<MonoBehaviour> waiting;
            while ((waiting = Scripts().Where(s => !s.started).ToList()).Count > 0)
                waiting.ForEach(Begin);
            // Velocity comes only from the stored force and drag, with no gravity and no
            // collisions, unlike Unity's Rigidbody2D, which applies gravity scaled by gravityScale
            // and stops bodies at colliders.
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.velocity = (body.velocity + body.force * (deltaTime / body.mass)) * (1 / (1 + body.drag * deltaTime));
                body.force = new Vector2(0, 0);
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }
            Triggers();
            foreach (MonoBehaviour script in Scripts())
            {
                Begin(script);
                Send(script, "Update");
            }
            var due = invokes.Where(i => i.time <= Time.time).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (var call in due.Where(i => !i.script.gameObject.destroyed)) Send(call.script, call.method);
            foreach (GameObject gone in doomed.Where(d => d.Value <= Time.time).Select(d => d.Key).ToList()) Remove(gone);
            inFrame = false;
            if (SceneManager.requested != null) SceneManager.Load();
        }

        internal static IEnumerable<GameObject> Scene() => objects.Where(o => o.activeInHierarchy && o.inScene);

        internal static void Destroy(GameObject target, float time)
        {
            if (!doomed.TryGetValue(target, out float before) || time < before) doomed[target] = time;
        }

        internal static void Clear()
        {
            objects.Clear();
            invokes.Clear();
            doomed.Clear();
            touching.Clear();
        }

        static IEnumerable<MonoBehaviour> Scripts() => Object.FindObjectsOfType<MonoBehaviour>().Where(s => s.enabled);

        /// <summary>
        /// Only Start is sent here. Unity also sends Awake and OnEnable before Start.
        /// </summary>
        static void Begin(MonoBehaviour script)
        {
            if (script.started) return;
            script.started = true;
            Send(script, "Start");
        }

        static void Send(MonoBehaviour script, string name, params object[] args)
        {
            Type type = script.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e) when (logged.Add($"{type}.{name}: {e.GetType()}"))
            {
                // As Unity's console does: the error is logged (once here) and the frame goes on.
                Console.Error.WriteLine($"{type}.{name}: {e.GetType().Name}: {e.Message}");
            }
            catch (Exception)
            {
            }
        }

        static void Remove(GameObject gone)
        {
            foreach (Transform child in gone.transform.children.ToList()) Remove(child.gameObject);
            gone.transform.parent = null;
            gone.destroyed = true;
            objects.Remove(gone);
            doomed.Remove(gone);
        }

        // Each pair of enabled boxes on active objects that overlap: Enter on the first frame, Stay after, Exit when they part.
        static void Triggers()
        {
            var boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled).Select(b =>
            {
                Vector3 centre = b.transform.position, scale = b.transform.lossyScale;
                return (box: b, centre, half: new Vector2(Math.Abs(b.size.x * scale.x) / 2, Math.Abs(b.size.y * scale.y) / 2));
            }).ToList();
            var now = new List<(BoxCollider2D, BoxCollider2D)>();
            // Any two enabled, overlapping boxes get trigger messages, and rotation is ignored.
            // Unity needs one of the two to be a trigger and a Rigidbody2D on either object, and
            // otherwise sends collision messages instead.
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if (Math.Abs(boxes[i].centre.x - boxes[j].centre.x) < boxes[i].half.x + boxes[j].half.x
                        && Math.Abs(boxes[i].centre.y - boxes[j].centre.y) < boxes[i].half.y + boxes[j].half.y)
                        now.Add((boxes[i].box, boxes[j].box));
            var before = touching.ToHashSet();
            var after = now.ToHashSet();
            foreach (var pair in now) Message(pair, before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !after.Contains(p))) Message(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Message((BoxCollider2D a, BoxCollider2D b) pair, string name)
        {
            foreach (var (to, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (!to.gameObject.destroyed)
                    foreach (MonoBehaviour script in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(script, name, other);
        }
    }
}
