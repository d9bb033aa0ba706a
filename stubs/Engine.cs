// Stand-in for Unity's player loop and the host's side of it, which the start (example/) and the
// tests drive: frames, held keys, contacts between objects and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Engine
    {
        // The live objects, prefab templates among them.
        public static readonly List<GameObject> objects = new List<GameObject>();
        // Builds the named scene when a load takes effect.
        public static Action<string> BuildScene;
        internal static string scene;
        public static bool quit;

        internal static double time, fixedTime;
        internal static string sceneToLoad;
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<Contact> contacts = new List<Contact>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private record Contact(GameObject A, GameObject B, string Kind);

        // Destroys everything and starts the clock, keys and screen afresh.
        public static void Reset()
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            doomed.Clear();
            invokes.Clear();
            contacts.Clear();
            time = fixedTime = 0;
            sceneToLoad = null;
            quit = false;
            Screen.width = 1920;
            Screen.height = 1080;
            ButtonControl.all.Clear();
            Keyboard.current = new Keyboard();
            Gamepad.current = null;
        }

        // Holds these keyboard keys and releases all others.
        public static void Hold(params string[] keys)
        {
            foreach (string key in keys) { _ = Keyboard.current[key]; }
            foreach (KeyValuePair<string, ButtonControl> key in Keyboard.current.keys)
            {
                key.Value.Set(keys.Contains(key.Key));
            }
        }

        // a touches b (collision) or enters it (trigger), until Leave or either is destroyed.
        public static void Touch(GameObject a, GameObject b) => Begin(new Contact(a, b, "Collision"));

        public static void Enter(GameObject a, GameObject b) => Begin(new Contact(a, b, "Trigger"));

        public static void Leave(GameObject a, GameObject b) => End(c => c.A == a && c.B == b || c.A == b && c.B == a);

        // One frame: fixed steps up to the new time, Update, due Invokes, OnPreCull, then the frame's end.
        public static void Frame(float deltaTime)
        {
            time += deltaTime;
            while (fixedTime + Time.fixedDeltaTime <= time)
            {
                fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                foreach (Rigidbody2D body in Running().OfType<Rigidbody2D>())
                {
                    body.velocity += body.force / body.mass * Time.fixedDeltaTime;
                    // Angular velocity here changes by torque over mass; Unity's Rigidbody2D
                    // divides torque by the body's rotational inertia instead.
                    body.angularVelocity += body.torque / body.mass * Time.fixedDeltaTime;
                    body.force = new Vector2();
                    body.torque = 0.0f;
                }
                contacts.ToList().ForEach(c => Message(c, "Stay"));
            }
            Each("Update");
            var due = invokes.FindAll(i => i.at <= time);
            invokes.RemoveAll(i => i.at <= time);
            foreach (var call in due.Where(i => i.target)) { Send(call.target, call.method); }
            foreach (Camera camera in Running().OfType<Camera>())
            {
                camera.gameObject.SendMessage("OnPreCull", null);
            }
            EndFrame();
        }

        internal static void Send(Component component, string method, object value = null)
        {
            var key = (component.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                methods[key] = info = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            info?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        private static List<Component> Running() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components).Where(c => !(c is Behaviour b) || b.enabled).ToList();

        // Every new component gets Start before any component gets the message.
        private static void Each(string message)
        {
            StartNew();
            Running().ForEach(c => Send(c, message));
        }

        private static void StartNew()
        {
            for (List<Component> fresh; (fresh = Running().FindAll(c => !c.started)).Count > 0;)
            {
                foreach (Component component in fresh)
                {
                    component.started = true;
                    Send(component, "Start");
                }
            }
        }

        private static void Begin(Contact contact)
        {
            StartNew();
            contacts.Add(contact);
            Message(contact, "Enter");
        }

        private static void End(Predicate<Contact> match)
        {
            foreach (Contact contact in contacts.FindAll(match))
            {
                contacts.Remove(contact);
                Message(contact, "Exit");
            }
        }

        // Both live sides get the message with the other's Collision2D or Collider2D.
        private static void Message(Contact contact, string phase)
        {
            Tell(contact.A, contact.B);
            Tell(contact.B, contact.A);

            void Tell(GameObject self, GameObject other)
            {
                if (!self) { return; }
                // Contacts come only from the host calls, so these messages go out with no
                // collider or rigidbody on either side, both of which Unity needs before it
                // reports a collision or trigger.
                self.SendMessage("On" + contact.Kind + phase + "2D", contact.Kind == "Trigger" ? new Collider2D { gameObject = other } : new Collision2D { gameObject = other });
            }
        }

        private static void EndFrame()
        {
            // A load destroys every object; nothing can survive it the way DontDestroyOnLoad keeps
            // an object across a load in Unity.
            if (sceneToLoad != null) { doomed.AddRange(objects); }
            foreach (GameObject o in doomed)
            {
                o.destroyed = true;
                objects.Remove(o);
            }
            doomed.Clear();
            End(c => c.A.destroyed || c.B.destroyed);
            if (sceneToLoad != null)
            {
                scene = sceneToLoad;
                sceneToLoad = null;
                BuildScene(scene);
            }
            ButtonControl.all.ForEach(b => b.wasPressedThisFrame = false);
        }
    }
}
