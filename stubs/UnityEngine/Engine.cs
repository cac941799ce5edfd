// Stand-in for Unity's player loop (no registry serves it): the host (example/, tests/) registers scenes and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour behaviour;
            public string method;
            public float next;
            public float rate;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static bool building;
        internal static float time;
        internal static string sceneToLoad;
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void Frame(float seconds, params KeyCode[] keys)
        {
            Input.down = new HashSet<KeyCode>(keys);
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                behaviour.Send("Update");
            }
            time += seconds;
            RunInvokes();
            RunTriggers();
            if (sceneToLoad != null)
            {
                Load();
            }
        }

        private static void RunInvokes()
        {
            foreach (var call in invokes.ToList())
            {
                while (invokes.Contains(call) && call.next <= time)
                {
                    call.next += call.rate;
                    call.behaviour.Send(call.method);
                }
            }
        }

        private static void RunTriggers()
        {
            var colliders = Object.FindObjectsOfType<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders)
            {
                foreach (var b in colliders.Where(b => b != a && a.Overlaps(b)))
                {
                    now.Add((a, b));
                }
            }
            // Unlike Unity, which sends OnTriggerEnter2D only when a collider is a trigger and a
            // Rigidbody2D is involved, any new overlap counts here. The pair set holds both
            // orders, so each side's behaviours get the message once.
            foreach (var (a, b) in now.Except(touching))
            {
                if (objects.Contains(a.gameObject) && objects.Contains(b.gameObject))
                {
                    foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        behaviour.Send("OnTriggerEnter2D", b);
                    }
                }
            }
            touching = now;
        }

        private static void Load()
        {
            var build = scenes[sceneToLoad];
            sceneToLoad = null;
            objects = new List<GameObject>();
            invokes.Clear();
            touching.Clear();
            building = true;
            build();
            building = false;
            foreach (var gameObject in objects.ToList())
            {
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (gameObject.activeInHierarchy)
                    {
                        behaviour.Send("Awake");
                    }
                }
            }
        }
    }
}
