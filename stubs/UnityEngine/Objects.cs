// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): a plain hierarchy of objects and components with Unity's
// message order, driven by EngineLoop. Nothing is drawn; positions are kept, not laid out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName ?? ""; } set { objectName = value; } }
        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return !IsNull(b) && ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = (T)Cloner.Clone(original, parent, false);
            var t = Cloner.TransformOf(copy);
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            var t = Cloner.TransformOf(target);
            if (t != null) t.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.live.ToArray())
            {
                if (!go.activeInHierarchy || go.destroyed) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
        public bool CompareTag(string t) { return owner.CompareTag(t); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { owner.DestroyNow(); return; }
            if (owner != null) owner.RemoveComponent(this);
            else destroyed = true;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Behaviour : Component
    {
        internal bool awoken, enabledCalled, started;
        internal bool enabledSilently { set { isEnabled = value; } }
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (owner != null && !destroyed) Lifecycle.Refresh(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && owner != null && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<EngineLoop.Invocation> invocations = new List<EngineLoop.Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabled && owner != null && !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToArray()) if (c.Runs(routine)) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvocation(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvocation(this, methodName, time, repeatRate); }
        public void CancelInvoke() { invocations.Clear(); }
        public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;        // a prefab or placeholder prefab: not in any scene, gets no messages
        internal bool isPlaceholder;  // made by the stand-in: GetComponent adds what it is asked for
        internal Scene owningScene;
        Transform ownTransform;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownTransform = new RectTransform();
            ownTransform.owner = this;
            this.components.Add(ownTransform);
            owningScene = SceneManager.GetActiveScene();
            live.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        internal static GameObject NewAsset(string name)
        {
            var go = new GameObject(name);
            live.Remove(go);
            go.isAsset = true;
            go.isPlaceholder = true;
            return go;
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !activeSelfFlag) return false;
                var p = ownTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            activeSelfFlag = value;
            Lifecycle.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return ownTransform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            Serialization.ApplyDefaults(c, 0);
            components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            Lifecycle.Refresh(c);
            return c;
        }
        internal void AttachCloned(Component c) { c.owner = this; if (c is Transform t) { components[0] = t; ownTransform = t; } else components.Add(c); }

        internal void RemoveComponent(Component c)
        {
            Lifecycle.Destroyed(c);
            components.Remove(c);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                return Placeholders.AddTo(this, type);
            return null;
        }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = GetComponentsInChildren<T>(includeInactive);
            if (found.Length > 0) return found[0];
            return isPlaceholder && (activeInHierarchy || includeInactive || isAsset) ? GetComponent<T>() : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectChildren(this, includeInactive || isAsset, result);
            return result.ToArray();
        }
        static void CollectChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeSelfFlag) return;
            result.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in go.transform.children.ToArray()) CollectChildren(child.gameObject, includeInactive, result);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.components.OfType<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
                received |= Lifecycle.Call(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in live.Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return live.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (transform.parent != null) transform.parent.children.Remove(transform);
            DestroyTree(this);
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray()) Lifecycle.Destroyed(c);
            go.destroyed = true;
            live.Remove(go);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            var world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
                if (p.gameObject.isAsset != gameObject.isAsset) Placeholders.MoveToWorld(gameObject, p.gameObject.isAsset);
                gameObject.owningScene = p.gameObject.owningScene;
            }
            if (worldPositionStays) position = world;
            Lifecycle.RefreshTree(gameObject);
        }
        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            var list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
        public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }
        public void Translate(Vector3 v) { localPosition += v; }
        public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 offsetMin, offsetMax;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var p = rect.InverseTransformPoint(screenPoint);
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }

    // Inspector attributes: kept for the reader, no effect here.
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
