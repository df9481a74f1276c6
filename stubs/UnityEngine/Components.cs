// Stand-in for the Unity engine: the built-in components and the static services (Time, Input, Application) that the scripts call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A body without gravity: AddForce changes the velocity in the next physics step, slowed by drag.
    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float drag;
        public Vector2 velocity;
        internal Vector2 force;

        public void AddForce(Vector2 force) => this.force = this.force + force;
    }

    public class Collider2D : Behaviour
    {
    }

    // Its box is size times the object's world scale, centred on its world position.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    // Orthographic: it sees orthographicSize above and below its centre, as wide as the screen's pixels are.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// These are fixed here. In Unity, pixelWidth and pixelHeight are read-only and follow the
        /// screen.
        /// </summary>
        public int pixelWidth = 1800;
        public int pixelHeight = 1000;

        public static Camera main => Engine.Scene().Where(o => o.CompareTag("MainCamera")).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float height = orthographicSize * 2, width = height * pixelWidth / pixelHeight;
            Vector3 centre = transform.position;
            return new Vector3((position.x - centre.x) / width + 0.5f, (position.y - centre.y) / height + 0.5f, position.z - centre.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    // What the host sets: axis values, keys and mouse buttons held, the mouse position in pixels.
    public static class Input
    {
        /// <summary>
        /// This is settable here, unlike Unity, where mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition;
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> keys = new HashSet<string>();
        public static readonly bool[] mouseButtons = new bool[3];
        static readonly bool[] heldBefore = new bool[3], wentDown = new bool[3];

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKey(string name) => keys.Contains(name);
        public static bool GetMouseButton(int button) => mouseButtons[button];
        // True only on the frame that the button went down.
        public static bool GetMouseButtonDown(int button) => wentDown[button];

        internal static void NextFrame()
        {
            for (int button = 0; button < mouseButtons.Length; button++)
            {
                wentDown[button] = mouseButtons[button] && !heldBefore[button];
                heldBefore[button] = mouseButtons[button];
            }
        }
    }

    public static class Application
    {
        // The host runs frames while this holds.
        public static bool isPlaying = true;

        /// <summary>
        /// Unity ignores Quit in the editor; here it stops the host's frames.
        /// </summary>
        public static void Quit() => isPlaying = false;
    }
}
