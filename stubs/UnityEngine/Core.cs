// Stand-in for the Unity engine (not available here): objects, components, transforms, messages,
// coroutines, frames, input, scenes and resources. The Unity player's own part (loading scenes, stepping
// frames, passing input on) is played by a host through EngineHost, which is not a Unity name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and is false as a bool.
    /// </summary>
    public class Object
    {
        static int lastId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] readonly int id = ++lastId;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return id; }

        /// <summary>
        /// Destroys the object at the end of the frame, or t seconds of game time later.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                EngineHost.destroyQueue.Add((obj, Time.time + t));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                EngineHost.DestroyGameObject(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                EngineHost.DestroyComponent(c);
            }
            else
            {
                // Any other object, a Transform included, is only flagged as destroyed here, so
                // from then on it compares equal to null. Unity refuses to destroy a Transform: it
                // logs an error and leaves the Transform in place.
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is GameObject go ? go.transform : (target as Component)?.transform;
            if (t != null && t.parent == null)
            {
                // A target that is not at the root is silently ignored in this stub. Unity logs a
                // warning that DontDestroyOnLoad only works for root GameObjects.
                t.gameObject.keptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject>() and
            // FindObjectOfType<GameObject>() give nothing in this stub. Unity returns the active
            // GameObjects.
            return EngineHost.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public static Object Instantiate(Object original) { return Copy(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent) { return Copy(original, parent, false, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Copy(original, parent, instantiateInWorldSpace, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, null, true, (position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original, null, false, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Copy(original, parent, false, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Copy(original, parent, worldPositionStays, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Copy(original, null, true, (position, rotation)); }

        /// <summary>
        /// Copies the whole hierarchy of a GameObject or component. References into the copied hierarchy point
        /// at the copies; the copy's name ends in "(Clone)".
        /// </summary>
        static Object Copy(Object original, Transform parent, bool worldSpace, (Vector3, Quaternion)? pose)
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                Instantiator.CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null)
            {
                t.SetParentQuiet(parent, false);
                if (worldSpace && pose == null)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            else if (pose == null)
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            if (pose != null)
            {
                t.position = pose.Value.Item1;
                t.rotation = pose.Value.Item2;
            }
            if (copy.activeInHierarchy && !EngineHost.building)
            {
                EngineHost.Activate(copy);
            }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParentQuiet(copy.transform, false);
            }
            return copy;
        }
    }

    /// <summary>
    /// Copies serialized fields from an original component onto its copy, remapping references.
    /// </summary>
    static class Instantiator
    {
        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case UnityEventBase e:
                    return e.CloneFor(o => map.TryGetValue(o, out Object m) ? m : o);
                // Arrays of primitive elements, such as int[], float[] or bool[], skip this case.
                // They fall through to the end and come back as the same array, so the original
                // and the copy share it. Unity gives the copy its own array.
                case Array a when !a.GetType().GetElementType().IsPrimitive:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && !(type.Namespace ?? "").StartsWith("System"))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            // Values of any other type come back as the same reference, so the original and the
            // copy share them. Examples are a Dictionary, a delegate, or a class without
            // [Serializable]. Unity does not serialize such fields, so its copy keeps the value
            // its own initializer gave.
            return value;
        }
    }

    /// <summary>
    /// A part attached to a GameObject.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken, started, enabledCalled;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    /// <summary>
    /// A component that can be enabled and disabled; gets OnEnable and OnDisable.
    /// </summary>
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (awoken && owner != null && owner.activeInHierarchy && !owner.isAsset)
                {
                    if (value)
                    {
                        EngineHost.Enable(this);
                    }
                    else
                    {
                        EngineHost.Disable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && owner.activeInHierarchy; } }
    }

    /// <summary>
    /// Base of game scripts: messages found by reflection and coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The method is invoked with no arguments. A name that matches no method leaves m
            // null, so this throws a NullReferenceException. Unity logs an error instead, and it
            // also accepts a method with one parameter.
            return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineHost.coroutines.Where(c => c.owner == (object)this && c.methodName == methodName))
            {
                c.done = true;
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.coroutines.Where(c => c.owner == (object)this))
            {
                c.done = true;
            }
        }
    }

    /// <summary>
    /// An identity asset (ScriptableObject) with no scene.
    /// </summary>
    public class ScriptableObject : Object
    {
        /// <summary>
        /// This only runs the constructor: no Awake or OnEnable is sent. Unity calls both on a
        /// ScriptableObject made by CreateInstance, and it needs no new() constraint.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    /// <summary>
    /// An object in a scene: a name, a transform, components and an active flag.
    /// </summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset, keptOnLoad;
        [NonSerialized] Transform ownTransform;

        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownTransform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            ownTransform.gameObject = this;
            this.components.Add(ownTransform);
            EngineHost.sceneObjects.Add(this);
            foreach (Type t in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(t);
            }
        }

        public Transform transform { get { return ownTransform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
            EngineHost.ActivationChanged(this, was);
        }

        public static GameObject Find(string name)
        {
            // The whole name is compared with each object's name. A "/" in the name therefore
            // finds nothing here, whereas Unity treats such a name as a path through the
            // hierarchy.
            return EngineHost.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            // Inactive GameObjects in the chain are searched as well. Unity's GetComponentInParent
            // without includeInactive returns only components found on active GameObjects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// Adds a component, adding the [RequireComponent] types first. Outside a scene build a live,
        /// active object's new component is awoken at once.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.requiredType) == null)
                {
                    AddComponent(r.requiredType);
                }
            }
            if (type == typeof(RectTransform))
            {
                var rect = new RectTransform();
                rect.gameObject = this;
                rect.TakeOver(ownTransform);
                components[0] = ownTransform = rect;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!EngineHost.building && !isAsset && activeInHierarchy)
            {
                EngineHost.Wake(c);
            }
            return c;
        }
    }

    /// <summary>
    /// Position, rotation and scale in a hierarchy; world values go through the parents.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

        public Vector3 position
        {
            get { return parent == null ? localPositionValue : parent.TransformPoint(localPositionValue); }
            set { localPositionValue = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotationValue : parent.rotation * localRotationValue; }
            set { localRotationValue = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return parent == null ? localScaleValue : Vector3.Scale(parent.lossyScale, localScaleValue); } }

        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 d = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        /// <summary>
        /// Moves under a new parent; the world pose stays unless told otherwise. Activation follows.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            SetParentQuiet(newParent, worldPositionStays);
            EngineHost.ActivationChanged(gameObject, was);
        }

        internal void SetParentQuiet(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parent)
            {
                if (t == (object)other)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A root object always gets 0 here. Unity gives a root its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return parent == null ? 0 : parent.children.IndexOf(this); }

        /// <summary>
        /// Finds a descendant by a "/"-separated path of names, inactive ones too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t?.children.FirstOrDefault(c => c.name == part);
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal virtual void TakeOver(Transform old)
        {
            localPositionValue = old.localPositionValue;
            localRotationValue = old.localRotationValue;
            localScaleValue = old.localScaleValue;
            parentTransform = old.parentTransform;
            children = old.children;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
        }
    }

    /// <summary>
    /// A UI transform with a centred pivot: anchoredPosition is the local x/y; offsets follow the size.
    /// </summary>
    public class RectTransform : Transform
    {
        Vector2 size = new Vector2(100, 100);
        /// <summary>
        /// This is a plain field that nothing reads, so setting it moves nothing. In Unity
        /// anchorMin is a property that moves the anchors and changes the rect's position and size.
        /// </summary>
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get { return size; } set { size = value; } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - size * 0.5f; }
            set
            {
                Vector2 max = offsetMax;
                size = max - value;
                anchoredPosition = value + size * 0.5f;
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + size * 0.5f; }
            set
            {
                Vector2 min = offsetMin;
                size = value - min;
                anchoredPosition = min + size * 0.5f;
            }
        }

        public Rect rect { get { return new Rect(-size.x / 2, -size.y / 2, size.x, size.y); } }
    }

    /// <summary>
    /// Marks a field for the inspector (serialized, so Instantiate copies it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// AddComponent adds the required type first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type requiredType;
        public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators and what it waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public static class Time
    {
        public static float time { get { return EngineHost.time; } }
        public static float deltaTime { get { return EngineHost.DeltaTime; } }
    }

    public static class Screen
    {
        public static int width { get { return EngineHost.ScreenWidth; } }
        public static int height { get { return EngineHost.ScreenHeight; } }
    }

    public enum KeyCode
    {
        None, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    /// <summary>
    /// One finger on the screen for this frame.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int fingerId { get; set; }
    }

    /// <summary>
    /// Input of the current frame, as the host set it.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition { get { return EngineHost.MousePosition; } }
        public static int touchCount { get { return EngineHost.Touches.Count; } }
        public static Touch GetTouch(int index) { return EngineHost.Touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return EngineHost.KeysDown.Contains(key); }

        public static bool GetKeyDown(string name)
        {
            // Names are parsed as KeyCode names regardless of case, so "space" or "a" work as in
            // Unity. A name that is not a KeyCode gives false here, where Unity throws an
            // ArgumentException. Enum.TryParse also accepts a digit string as the enum's number:
            // "1" becomes the KeyCode with value 1, which in this enum is Escape, not the 1 key.
            return Enum.TryParse(name, true, out KeyCode key) && GetKeyDown(key);
        }
    }

    /// <summary>
    /// Assets the host registered under Resources paths.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            return EngineHost.resources.TryGetValue(path, out Object asset) ? AsType(asset, type) : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object[] LoadAll(string path, Type type)
        {
            return EngineHost.resources.Where(r => r.Key.StartsWith(path + "/")).OrderBy(r => r.Key)
                .Select(r => AsType(r.Value, type)).Where(o => o != null).ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        /// <summary>
        /// Nothing is unloaded, and the operation is done at once. In Unity the unreferenced assets
        /// are unloaded and the operation finishes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        static Object AsType(Object asset, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type) && asset is GameObject go)
            {
                return go.GetComponent(type);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    /// <summary>
    /// The host's side of the engine, outside Unity's names: scenes, assets, frames, input, settings and
    /// the record of what the player saw and heard.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly HashSet<UI.Text> changedTexts = new HashSet<UI.Text>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;
        internal static float time;
        internal static int frame;
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static int loadAfterFrame;

        /// <summary>Everything printed so far, one line each ("[category] message").</summary>
        public static readonly List<string> Output = new List<string>();
        /// <summary>When true nothing goes to the console (the record is kept).</summary>
        public static bool Quiet;
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("DRESSUP_DATA") ?? Path.Combine(Path.GetTempPath(), "dressup-data");
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static string WebFolder = Environment.GetEnvironmentVariable("DRESSUP_WEB");
        public static int ScreenWidth = 800, ScreenHeight = 600;
        public static float DeltaTime = 0.02f;
        public static Vector3 MousePosition;
        public static readonly List<Touch> Touches = new List<Touch>();
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static string ActiveScene { get; private set; } = "";

        public static void Print(string category, string message)
        {
            string line = "[" + category + "] " + message;
            Output.Add(line);
            if (!Quiet)
            {
                Console.WriteLine(line);
            }
        }

        public static void TextChanged(UI.Text text) { changedTexts.Add(text); }

        /// <summary>Prints the texts changed since the last call, with their final values.</summary>
        public static void FlushTexts()
        {
            foreach (UI.Text t in changedTexts.Where(t => t && !t.gameObject.isAsset).ToList())
            {
                Print("text", PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"));
            }
            changedTexts.Clear();
        }

        public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        /// <summary>Registers an asset under a Resources path (a GameObject becomes a prefab).</summary>
        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                Asset(go);
            }
            resources[path] = asset;
        }

        /// <summary>Makes a GameObject hierarchy a prefab: in no scene, no messages; its copies are live.</summary>
        public static GameObject Asset(GameObject go)
        {
            go.isAsset = true;
            sceneObjects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Asset(child.gameObject);
            }
            return go;
        }

        /// <summary>The scene's root objects, inactive ones too.</summary>
        public static GameObject[] Roots() { return LiveObjects().Where(g => g.transform.parent == null).ToArray(); }

        internal static IEnumerable<GameObject> LiveObjects() { return sceneObjects.Where(g => !g.destroyed && !g.isAsset).ToList(); }

        /// <summary>Destroys every object (kept ones too) and clears scenes' state, time and input.</summary>
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToList())
            {
                DestroyGameObject(go);
            }
            sceneObjects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            resources.Clear();
            changedTexts.Clear();
            Output.Clear();
            Touches.Clear();
            KeysDown.Clear();
            time = 0;
            frame = 0;
            pendingScene = null;
            ActiveScene = "";
        }

        /// <summary>Loads a scene now (the player's start).</summary>
        public static void LoadScene(string name)
        {
            pendingScene = name;
            pendingOperation = null;
            LoadPending();
        }

        /// <summary>A scene load at the end of this frame, or of the next one for an async load.</summary>
        internal static AsyncOperation RequestScene(string name, bool async)
        {
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            loadAfterFrame = async ? frame : frame - 1;
            return pendingOperation;
        }

        static void LoadPending()
        {
            string name = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && !g.keptOnLoad))
            {
                DestroyGameObject(go);
            }
            Print("scene", "loaded " + name);
            ActiveScene = name;
            int first = sceneObjects.Count;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
                changedTexts.Clear();
            }
            List<GameObject> created = sceneObjects.Skip(first).ToList();
            foreach (GameObject go in created.Where(g => g.transform.parent == null))
            {
                if (go.activeInHierarchy)
                {
                    Activate(go);
                }
            }
            RunStarts();
            if (operation != null)
            {
                operation.isDone = true;
            }
        }

        /// <summary>Runs one frame: Starts, Updates, coroutines, end of frame, destroys, a requested scene load.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                frame++;
                time += DeltaTime;
                RunStarts();
                foreach (Component c in Behaviours().Where(c => c.started).ToList())
                {
                    if (IsRunning(c))
                    {
                        // Update is the only per-frame message sent. FixedUpdate, LateUpdate and
                        // OnGUI are never called in this stub, unlike in Unity.
                        Send(c, "Update");
                    }
                }
                ResumeCoroutines(false);
                ResumeCoroutines(true);
                foreach (var entry in destroyQueue.Where(d => d.at <= time).ToList())
                {
                    destroyQueue.Remove(entry);
                    Object.DestroyImmediate(entry.obj);
                }
                if (pendingScene != null && frame > loadAfterFrame)
                {
                    LoadPending();
                }
                KeysDown.Clear();
            }
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Wait(float seconds) { Step(Math.Max(1, (int)Math.Ceiling(seconds / DeltaTime - 1e-4))); }

        static IEnumerable<Component> Behaviours() { return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList(); }

        static bool IsRunning(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled) && !DestroyPending(c);
        }

        /// <summary>An object destroyed this frame gets no Start or Update before it goes.</summary>
        static bool DestroyPending(Component c)
        {
            return destroyQueue.Any(d => d.at <= time && (d.obj == (object)c || d.obj is GameObject g && c.transform.IsChildOf(g.transform)));
        }

        static void RunStarts()
        {
            foreach (Component c in Behaviours().Where(c => c.awoken && !c.started).ToList())
            {
                if (IsRunning(c) && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        internal static void Activate(GameObject go)
        {
            if (go.isAsset || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToList())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
            {
                Enable(c);
            }
        }

        internal static void Enable(Component c)
        {
            if (!c.enabledCalled)
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Disable(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                Send(c, "OnDisable");
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                Disable(c);
                (c as MonoBehaviour)?.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (building || go.isAsset || wasActive == go.activeInHierarchy)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component c in go.components.ToList())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            go.transform.parentTransform?.children.Remove(go.transform);
            sceneObjects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            Disable(c);
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            (c as MonoBehaviour)?.StopAllCoroutines();
            c.destroyed = true;
            if (!(c is Transform))
            {
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>Calls a message on the most derived declaration of that name; exceptions are logged.</summary>
        internal static void Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null && t != typeof(Object); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                // The return value is dropped. An IEnumerator Start or Awake therefore runs only
                // up to its creation, and its body never executes. Unity runs an IEnumerator Start
                // as a coroutine.
                method.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            Print("exception", e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            while (!co.done)
            {
                bool moved;
                try
                {
                    moved = co.stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object current = co.stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = current;
                co.yieldFrame = frame;
                if (current is WaitForSeconds w)
                {
                    co.resumeAt = time + w.seconds;
                }
                break;
            }
            if (co.done)
            {
                coroutines.Remove(co);
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed)
                {
                    coroutines.Remove(co);
                    continue;
                }
                object w = co.waitingFor;
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : !(w is WaitForEndOfFrame) && co.yieldFrame < frame && (w switch
                    {
                        WaitForSeconds _ => time >= co.resumeAt - 1e-5f,
                        Coroutine other => other.done,
                        AsyncOperation op => op.isDone,
                        CustomYieldInstruction custom => !custom.keepWaiting,
                        _ => true
                    });
                if (ready)
                {
                    Advance(co);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Loads run at the end of the frame, through the builders the host registered.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.RequestScene(sceneName, true); }
        public static Scene GetActiveScene() { return new Scene { name = EngineHost.ActiveScene }; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners set in a scene (persistent: a target, a method name and fixed arguments) and at run time.
    /// Instantiate copies the persistent ones onto the copies of their targets.
    /// </summary>
    public abstract class UnityEventBase
    {
        readonly List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        /// <summary>Adds a listener as the scene would hold it (the host's call).</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) { persistent.Add((target, method, args)); }

        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var (target, method, args) in persistent)
            {
                copy.persistent.Add((remap(target), method, args.Select(a => a is Object o ? remap(o) : a).ToArray()));
            }
            return copy;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var (target, method, args) in persistent.ToList())
            {
                object[] callArgs = args.Length > 0 ? args : dynamicArgs;
                MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == callArgs.Length)
                    ?? target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(x => x.Name == method && x.GetParameters().Length == 0);
                Call(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : callArgs));
            }
        }

        protected static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                EngineHost.LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in calls.ToList())
            {
                Call(() => call());
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in calls.ToList())
            {
                Call(() => call(arg0));
            }
        }
    }
}
