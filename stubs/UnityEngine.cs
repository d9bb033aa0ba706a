// Stand-in for the Unity engine, which can't run here: only the members that the game's scripts
// call, with no renderer, no physics simulation and no editor. Engine.cs is the host's side of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        // A destroyed object equals null and is false, as in Unity.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.Alive;
        public static bool operator ==(Object a, Object b) => (bool)a || (bool)b ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        // Clones the original's object and components, set going; Quaternion stands only for identity.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            // The clone starts active even when the original is an inactive template, whereas
            // Unity's clone keeps the original's active state and also copies child objects.
            var clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
            clone.components.Clear();
            foreach (Component component in source.components)
            {
                // MemberwiseClone is shallow: a copy shares lists and other reference fields with
                // its original and keeps its started flag, whereas Unity gives a clone its own
                // copies of serialized fields and a fresh Start.
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.transform = (Transform)clone.components[0];
            clone.transform.position = position;
            clone.transform.eulerAngles = Vector3.zero;
            foreach (Component component in clone.components.ToArray())
            {
                Engine.Send(component, "Awake");
            }
            return original is GameObject ? clone as T : clone.components[source.components.IndexOf(original as Component)] as T;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf) { Engine.Send(component, "Awake"); }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Only the flag changes: unlike Unity, activating an object for the first time sends no
        /// Awake, and no OnEnable or OnDisable is sent.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        // Calls the method, public or private, on each of its components that has it.
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
            {
                Engine.Send(component, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool started;

        internal override bool Alive => gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 localScale = Vector3.one;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
    }

    // No motion and no collision detection: forces only change the velocities, for one fixed step.
    public class Rigidbody2D : Component
    {
        public float mass = 1.0f;
        public Vector2 velocity;
        public float angularVelocity;
        internal Vector2 force;
        internal float torque;

        public void AddForce(Vector2 force) => this.force += force;

        public void AddTorque(float torque) => this.torque += torque;
    }

    public class Collider2D : Component { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    // A named blank placeholder: there is no art.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
    }

    // Plays nothing: keeps the last trigger or played state.
    public class Animator : Behaviour
    {
        public string state;

        public void SetTrigger(string name) => state = name;

        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => Engine.objects.LastOrDefault(o => o.activeSelf && o.CompareTag("MainCamera"))?.GetComponent<Camera>();
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Application
    {
        public static bool isEditor => false;

        /// <summary>
        /// Only sets the flag that the host's loops check; a Unity player would exit.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;

        /// <summary>
        /// Inside FixedUpdate this still gives the frame's time, already advanced past the step,
        /// whereas Unity returns Time.fixedTime there.
        /// </summary>
        public static float time => (float)Engine.time;

        public static float fixedTime => (float)Engine.fixedTime;
    }

    public static class Mathf
    {
        public static float Sign(float f) => f >= 0.0f ? 1.0f : -1.0f;

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static float Clamp01(float value) => Clamp(value, 0.0f, 1.0f);

        public static float Floor(float f) => MathF.Floor(f);

        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so the result never reaches maxInclusive, which Unity's float
        /// Range can return.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public enum KeyCode { Space, A, D, Q, S, W, Z, UpArrow, DownArrow, LeftArrow, RightArrow }

    // The classic Input manager reads the same keys as Keyboard.current.
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Key(key).isPressed;

        public static bool GetKeyDown(KeyCode key) => Key(key).wasPressedThisFrame;

        // KeyCode.UpArrow is the keyboard's "upArrow" key.
        private static InputSystem.ButtonControl Key(KeyCode key) => InputSystem.Keyboard.current[char.ToLower(key.ToString()[0]) + key.ToString().Substring(1)];
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 up => new Vector2(0, 1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color black => new Color { a = 1 };
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    // A load takes effect at the end of the frame, when the host builds the scene.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };

        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        internal static readonly List<ButtonControl> all = new List<ButtonControl>();

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; internal set; }

        public ButtonControl() { all.Add(this); }

        // Host side: a press counts as this frame's until the frame ends.
        public void Set(bool pressed)
        {
            wasPressedThisFrame |= pressed && !isPressed;
            isPressed = pressed;
        }
    }

    public class AxisControl
    {
        public float value;

        public float ReadValue() => value;
    }

    public class StickControl
    {
        public AxisControl x = new AxisControl(), y = new AxisControl();
    }

    public class DpadControl
    {
        public ButtonControl up = new ButtonControl(), down = new ButtonControl(), left = new ButtonControl(), right = new ButtonControl();
    }

    // Null until the host plugs one in.
    public class Gamepad
    {
        public static Gamepad current;

        public StickControl leftStick = new StickControl();
        public DpadControl dpad = new DpadControl();
        public ButtonControl buttonSouth = new ButtonControl(), startButton = new ButtonControl();
    }

    public class Keyboard
    {
        public static Keyboard current = new Keyboard();

        internal readonly Dictionary<string, ButtonControl> keys = new Dictionary<string, ButtonControl>();

        // Keys by the names the host presses them by: "a", "space", "leftArrow".
        public ButtonControl this[string key] => keys.TryGetValue(key, out ButtonControl control) ? control : keys[key] = new ButtonControl();

        public ButtonControl aKey => this["a"];
        public ButtonControl dKey => this["d"];
        public ButtonControl rKey => this["r"];
        public ButtonControl sKey => this["s"];
        public ButtonControl wKey => this["w"];
        public ButtonControl spaceKey => this["space"];
        public ButtonControl escapeKey => this["escape"];
        public ButtonControl upArrowKey => this["upArrow"];
        public ButtonControl downArrowKey => this["downArrow"];
        public ButtonControl leftArrowKey => this["leftArrow"];
        public ButtonControl rightArrowKey => this["rightArrow"];
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
