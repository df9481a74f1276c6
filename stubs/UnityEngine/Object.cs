// Stand-in for the Unity engine: objects, components, transforms and scripts, kept in the scene that Engine runs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original) => original.Copy();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Deferred as in Unity: the object goes at the end of the frame in which its time comes.
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy((GameObject)obj, Time.time + t);

        public static T[] FindObjectsOfType<T>() => Engine.Scene().SelectMany(o => o.components.OfType<T>()).ToArray();

        internal Object CopyFields() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        // A prefab is kept out of the scene: never started, updated or given triggers, only copied.
        public bool isPrefab;
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => transform.parent == null ? !isPrefab : transform.parent.gameObject.inScene;

        /// <summary>
        /// Sends no OnEnable or OnDisable message, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Matches whole names only. Unity also accepts a path made of a parent's name, a slash and
        /// a child's name.
        /// </summary>
        public static GameObject Find(string name) => Engine.Scene().FirstOrDefault(o => o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // The object itself, then its active children, depth first.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null && child.gameObject.activeSelf) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        // Instantiate: the object with its children and components, their fields copied, placed at the original's world position.
        internal GameObject Copy()
        {
            GameObject copy = Clone(null);
            copy.name = name + "(Clone)";
            copy.transform.localPosition = transform.position;
            copy.transform.localScale = transform.lossyScale;
            return copy;
        }

        GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component component in components.Skip(1))
            {
                // This is a shallow field copy, so references still point at the original's
                // objects. Unity's Instantiate redirects references within the copied hierarchy to
                // the copies.
                Component clone = (Component)component.CopyFields();
                clone.gameObject = copy;
                if (clone is MonoBehaviour script) script.started = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Calls this script's own method of that name, private ones included, once the seconds have passed.
        public void Invoke(string methodName, float time) => Engine.invokes.Add((Time.time + time, this, methodName));
    }

    // World position and scale compose through parents; rotation is kept as the world z angle.
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            // The parent's rotation is left out. Unity rotates the local position by the parent's
            // rotation.
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Divide(value - parent.position, parent.lossyScale);
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 right
        {
            get
            {
                double radians = rotation.eulerAngles.z / Mathf.Rad2Deg;
                return new Vector3((float)System.Math.Cos(radians), (float)System.Math.Sin(radians), 0);
            }
        }

        // Setting the parent keeps the world position and scale.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position, worldScale = lossyScale;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                localScale = value == null ? worldScale : Divide(worldScale, value.lossyScale);
            }
        }

        public Transform GetChild(int index) => children[index];

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }
}
