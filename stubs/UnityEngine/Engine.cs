// Stand-in for the Unity engine: the player loop that the host (the example, the tests) steps frame by frame,
// with Time, Input and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // An object made to be a prefab: Instantiate clones it into the scene; it stays out of it.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { prefab = true };
        }

        // Empties the scene and sets the clock back, as loading a new scene would.
        public static void Clear()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToArray())
            {
                Object.DestroyImmediate(o);
            }
            coroutines.Clear();
            Time.time = 0;
            Time.fixedDeltaTime = 0.02f;
            Time.timeScale = 1;
        }

        // One frame: Start where due, FixedUpdate, the rigidbodies' motion, Update, coroutines, then the clock.
        public static void Step()
        {
            MonoBehaviour[] behaviours = Components(typeof(MonoBehaviour)).Cast<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.live))
            {
                Send(b, "FixedUpdate");
            }
            foreach (Rigidbody body in Components(typeof(Rigidbody)))
            {
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.live))
            {
                Send(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray().Where(c => Time.time >= c.resumeTime))
            {
                c.Resume();
            }
            Time.time += Time.fixedDeltaTime;
        }

        internal static IEnumerable<Component> Components(Type type)
        {
            return objects.Where(o => o.live).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
        }

        internal static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null && !behaviour.destroyed)
            {
                method.Invoke(behaviour, null);
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeTime;

        internal void Resume()
        {
            if (!owner.gameObject.live || !routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
            }
            else
            {
                resumeTime = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? Time.fixedDeltaTime);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        // Set by the host, as a device would.
        public static readonly bool[] mouseButtons = new bool[3];
        public static Vector3 acceleration { get; set; }

        public static bool GetMouseButton(int button) { return mouseButtons[button]; }
    }
}
