// Stand-in for the Unity engine's assets: Resources (text assets and ScriptableObjects read as JSON from the
// Resources folder that ships with the game), Instantiate's copying, ScriptableObject, and the art types
// (Sprite, Texture, AudioClip, Material...), which are blank placeholders. A prefab that isn't there gives a
// blank placeholder object; its inspector fields get blank placeholders, so screens open with blank art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Serialization.NewAsset(type);
            so.name = "";
            Lifecycle.CallMessage(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public int width = 1, height = 1;
    }
    public enum TextureFormat { ARGB32 = 5 }
    public class Texture2D : Texture
    {
        Color[] pixels = new Color[1];
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public void Apply() { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }
    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public void Release() { }
    }
    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(1, 1);
        public Rect rect = new Rect(0, 0, 1, 1);
    }
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void EnableKeyword(string keyword) { }
    }
    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Material() { }
    }
    public class AudioClip : Object
    {
        public float length;
    }
    public class Motion : Object { }
    public class AnimationClip : Motion
    {
        public AnimationEvent[] events = new AnimationEvent[0];
    }
    public sealed class AnimationEvent
    {
        public string functionName, stringParameter;
        public float floatParameter;
        public int intParameter;
    }
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorOverrideController() { }
        public AnimationClip this[string name]
        {
            get { AnimationClip c; return overrides.TryGetValue(name, out c) ? c : null; }
            set { overrides[name] = value; }
        }
        [Obsolete]
        public AnimationClipPair[] clips
        {
            get
            {
                var source = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
                return source.Select(c => new AnimationClipPair { originalClip = c, overrideClip = this[c.name] }).ToArray();
            }
            set { foreach (var p in value) if (p.originalClip != null) overrides[p.originalClip.name] = p.overrideClip; }
        }
    }
    [Obsolete] public class AnimationClipPair { public AnimationClip originalClip, overrideClip; }

    [Serializable]
    public class Gradient
    {
        public Color Evaluate(float time) { return Color.white; }
    }

    /// <summary>A downloaded bundle: the bundle server can't be had, so a bundle holds the assets that ship with the
    /// game in the Resources folder, named as a bundle names them (lower case, under the bundle's asset folder).</summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, string> assets = new Dictionary<string, string>();
        internal static AssetBundle OfResources(string folder)
        {
            var bundle = new AssetBundle { name = folder };
            if (Directory.Exists(Resources.root))
                foreach (var file in Directory.GetFiles(Resources.root, "*", SearchOption.AllDirectories))
                {
                    var path = Path.GetRelativePath(Resources.root, file).Replace('\\', '/');
                    bundle.assets[("assets/" + folder + "/" + path).ToLowerInvariant()] = path.Substring(0, path.Length - Path.GetExtension(path).Length);
                }
            return bundle;
        }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type) { string path; return assets.TryGetValue(name, out path) ? Resources.Load(path, type) : null; }
        public string[] GetAllAssetNames() { return assets.Keys.ToArray(); }
    }

    public static class Resources
    {
        /// <summary>The Resources folder that ships with the game (beside the program unless moved).</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            Object cached;
            if (loaded.TryGetValue(key, out cached) && cached) return cached;
            var result = LoadFile(path, type) ?? Placeholders.Asset(path, type);
            loaded[key] = result;
            return result;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)))
                            .Distinct().Select(p => LoadFile(p, typeof(T)) as T).Where(o => o != null).ToArray();
        }
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }

        static Object LoadFile(string path, Type type)
        {
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(root, path)) ?? root)
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(root, path)), Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
                : null;
            if (file == null) return null;
            string text = File.ReadAllText(file);
            if (type == typeof(TextAsset) || (!file.EndsWith(".json") && type.IsAssignableFrom(typeof(TextAsset))))
                return new TextAsset(text) { name = Path.GetFileName(path) };
            if (!file.EndsWith(".json")) return null;
            var json = JObject.Parse(text);
            Type assetType = type;
            var typeName = json.Value<string>("$type");
            if (typeName != null) { assetType = Serialization.FindType(typeName); json.Remove("$type"); }
            if (!typeof(ScriptableObject).IsAssignableFrom(assetType) || !type.IsAssignableFrom(assetType)) return null;
            var asset = Serialization.ReadAsset(json, assetType);
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    /// <summary>Unity's serialization rules: which fields it keeps, their defaults, and JSON for assets.</summary>
    public static class Serialization
    {
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        public static Type FindType(string name)
        {
            Type t;
            if (typesByName.TryGetValue(name, out t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name);
                if (t != null) break;
            }
            typesByName[name] = t;
            return t;
        }

        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>The fields Unity serializes on a type: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)) break;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
                    if (IsEngineType(t) ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        yield return f;
                }
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType;
        }

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static ScriptableObject NewAsset(Type type)
        {
            var so = (ScriptableObject)NewInstance(type);
            ApplyDefaults(so, 0);
            return so;
        }

        /// <summary>Unity never leaves a serialized field null: strings are empty, lists and arrays empty, serializable classes made.</summary>
        internal static void ApplyDefaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var ft = f.FieldType;
                if (IsEngineType(f.DeclaringType) && !ft.IsArray && ft != typeof(string)) continue;
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType) f.SetValue(target, Activator.CreateInstance(ft));
                else if (ft.IsClass && IsSerializable(ft))
                {
                    var value = NewInstance(ft);
                    ApplyDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            Converters = { new AssetReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        internal static ScriptableObject ReadAsset(JObject json, Type type)
        {
            var so = (ScriptableObject)NewInstance(type);
            using (var reader = json.CreateReader()) JsonSerializer.Create(settings).Populate(reader, so);
            ApplyDefaults(so, 0);
            Lifecycle.CallMessage(so, "OnEnable");
            return so;
        }

        class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (typeof(Object).IsAssignableFrom(objectType) || (objectType.Attributes & TypeAttributes.Serializable) != 0 && !objectType.Namespace?.StartsWith("System") == true)
                    return SerializedFields(objectType).Cast<MemberInfo>().ToList();
                return base.GetSerializableMembers(objectType);
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>An engine object in asset JSON: a string is a Resources path, an object an inline ScriptableObject.</summary>
        class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, t);
                var json = JObject.Load(reader);
                var typeName = json.Value<string>("$type");
                if (typeName != null) { t = FindType(typeName); json.Remove("$type"); }
                if (typeof(ScriptableObject).IsAssignableFrom(t)) return ReadAsset(json, t);
                return Placeholders.Asset(json.Value<string>("name") ?? t.Name, t);
            }
        }
    }

    /// <summary>Blank placeholders for missing prefabs and art, and the copying that Instantiate does.</summary>
    public static class Placeholders
    {
        static readonly HashSet<Type> savedInactive = new HashSet<Type>();
        /// <summary>Prefabs of this type (or one derived from it) are saved inactive: what loads them shows them.</summary>
        public static void SavedInactive<T>() where T : Component { savedInactive.Add(typeof(T)); }

        /// <summary>Makes a scene object holding a component of the given type; setup wires what the scene sets in
        /// the inspector, the other inspector fields get blank placeholders; then it wakes.</summary>
        public static T Create<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component
        {
            return (T)Create(typeof(T), name, parent, setup == null ? null : c => setup((T)c));
        }
        public static Component Create(Type type, string name, Transform parent = null, Action<Component> setup = null)
        {
            var go = new GameObject(name);
            go.isPlaceholder = true;
            go.activeSelfFlag = false;
            if (parent != null) go.transform.SetParent(parent, false);
            var c = go.AddComponent(type);
            if (setup != null) setup(c);
            Fill(c, 0, new List<Component>());
            go.SetActive(true);
            return c;
        }

        static readonly Dictionary<Type, Action<Component>> authored = new Dictionary<Type, Action<Component>>();
        /// <summary>What the scene or prefab sets in the inspector of every placeholder component of type T beyond
        /// blanks (lists the code indexes, data): applied once its fields are filled, before it wakes.</summary>
        public static void Author<T>(Action<T> author) where T : Component { authored[typeof(T)] = c => author((T)c); }

        internal static Object Asset(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(Object) || type == typeof(GameObject)) return GameObject.NewAsset(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = GameObject.NewAsset(name);
                go.activeSelfFlag = !savedInactive.Any(t => t.IsAssignableFrom(type));
                return AddTo(go, type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            if (type == typeof(TextAsset)) return null;
            return Blank(type, name);
        }

        static Object Blank(Type type, string name)
        {
            Object o;
            if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(1, 1);
            else if (type == typeof(RenderTexture)) o = new RenderTexture(1, 1, 0);
            else if (type == typeof(Material)) o = new Material();
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            else o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }

        internal static Component AddTo(GameObject go, Type type)
        {
            bool active = go.activeSelfFlag;
            go.activeSelfFlag = false;
            var c = go.AddComponent(type);
            Fill(c, 0, new List<Component>());
            go.activeSelfFlag = active;
            Lifecycle.RefreshTree(go);
            return c;
        }

        static void Fill(Component c, int depth, List<Component> chain)
        {
            if (depth > 4) { cut.AddOrUpdate(c, null); return; }
            chain.Add(c);
            foreach (var f in Serialization.SerializedFields(c.GetType()))
            {
                var ft = f.FieldType;
                if (f.IsDefined(typeof(HideInInspector), true)) continue; // the inspector can't set it: the code does
                if (ft.IsArray && IsArt(ft.GetElementType()) && !(f.GetValue(c) is Array filled && filled.Length > 0))
                {
                    var art = Array.CreateInstance(ft.GetElementType(), ArtArrayLength);
                    for (int i = 0; i < art.Length; i++) art.SetValue(Blank(ft.GetElementType(), f.Name + i), i);
                    f.SetValue(c, art);
                }
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsArt(ft.GetGenericArguments()[0]) && !(f.GetValue(c) is IList listed && listed.Count > 0))
                {
                    var art = (IList)Activator.CreateInstance(ft);
                    var element = ft.GetGenericArguments()[0]; // a colour is a value: a list takes no null for it
                    for (int i = 0; i < ArtArrayLength; i++) art.Add(element.IsValueType ? Activator.CreateInstance(element) : Blank(element, f.Name + i));
                    f.SetValue(c, art);
                }
                if (!typeof(Object).IsAssignableFrom(ft)) continue;
                if (f.GetValue(c) as Object) continue;
                Object value = null;
                bool prefab = f.Name.EndsWith("Prefab") || f.Name == "prefab"; // an asset of its own, not a child
                if (ft == typeof(GameObject) || ft == typeof(Object))
                    value = prefab ? Prefab(f.Name) : Child(c.gameObject, f.Name);
                else if (ft == typeof(Transform) || ft == typeof(RectTransform))
                    value = (prefab ? Prefab(f.Name) : Child(c.gameObject, f.Name)).transform;
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    if (ft.IsAbstract) continue;
                    if (!prefab) value = chain.FirstOrDefault(ft.IsInstanceOfType);
                    if (value == null && !prefab && IsSingleton(ft) && !c.gameObject.isAsset)
                        value = Object.FindObjectOfType(ft);
                    if (value == null)
                    {
                        var child = prefab ? Prefab(f.Name) : Child(c.gameObject, f.Name);
                        var added = child.AddComponent(ft);
                        Fill(added, depth + 1, prefab ? new List<Component>() : chain);
                        value = added;
                    }
                }
                else if (typeof(ScriptableObject).IsAssignableFrom(ft))
                    value = Resources.Load(ft.Name, ft) ?? Blank(ft, f.Name);
                else value = Blank(ft, f.Name);
                if (value != null) f.SetValue(c, value);
            }
            chain.Remove(c);
            Authored(c);
        }

        /// <summary>Components left unfilled below the depth the filling stops at: filled when they are copied or wake.</summary>
        static readonly ConditionalWeakTable<Component, object> cut = new ConditionalWeakTable<Component, object>();
        internal static bool IsCut(Component c) { object o; return cut.TryGetValue(c, out o); }
        internal static void FillCut(Component c)
        {
            if (!IsCut(c)) return;
            cut.Remove(c);
            FillCopy(c);
        }
        /// <summary>Fills a cut component's fields; a field of the type of a component above it takes that one, as
        /// the first filling would have.</summary>
        internal static void FillCopy(Component copy)
        {
            var above = new List<Component>();
            for (var t = copy.transform.parent; t != null; t = t.parent) above.AddRange(t.gameObject.components);
            Fill(copy, 0, above);
        }

        static void Authored(Component c)
        {
            Action<Component> author;
            if (authored.TryGetValue(c.GetType(), out author)) author(c);
        }

        /// <summary>An array or list of art on a missing prefab gets this many blanks, enough for the code's indexes.</summary>
        const int ArtArrayLength = 16;
        static bool IsArt(Type t) { return typeof(Texture).IsAssignableFrom(t) || t == typeof(Sprite) || t == typeof(Material) || t == typeof(AudioClip) || t == typeof(Color); }

        static GameObject Prefab(string name)
        {
            var go = GameObject.NewAsset(name);
            go.isPlaceholder = true;
            return go;
        }

        /// <summary>A blank child of a placeholder (a prefab's child stays part of the prefab).</summary>
        /// <summary>A game type that keeps its one instance in a static member: a field of it is wired to the live one.</summary>
        static bool IsSingleton(Type type)
        {
            if (Serialization.IsEngineType(type)) return false;
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.GetFields(flags).Any(f => f.FieldType == type) || t.GetProperties(flags).Any(p => p.PropertyType == type)) return true;
            return false;
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var go = parent.isAsset ? GameObject.NewAsset(name) : new GameObject(name);
            go.isPlaceholder = true;
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        internal static void MoveToWorld(GameObject go, bool toAsset)
        {
            go.isAsset = toAsset;
            if (toAsset) GameObject.live.Remove(go); else if (!GameObject.live.Contains(go)) GameObject.live.Add(go);
            foreach (var child in go.transform.children) MoveToWorld(child.gameObject, toAsset);
        }
    }

    /// <summary>What Instantiate does: copies an object with its components and children, its serialized fields
    /// copied and references inside the copy pointed at the copy.</summary>
    internal static class Cloner
    {
        internal static Transform TransformOf(Object o)
        {
            if (o is GameObject go) return go.transform;
            if (o is Component c) return c.transform;
            return null;
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Serialization.NewInstance(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = CopyTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && Placeholders.IsCut(c)) Placeholders.FillCopy((Component)pair.Value);
            root.name = source.name + "(Clone)";
            Placeholders.MoveToWorld(root, false);
            root.owningScene = SceneManagement.SceneManager.GetActiveScene();
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            Lifecycle.RefreshTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = GameObject.NewAsset(source.name);
            go.isPlaceholder = source.isPlaceholder;
            go.activeSelfFlag = source.activeSelfFlag;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            var st = source.transform;
            var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform sr && t is RectTransform tr)
            {
                tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; tr.pivot = sr.pivot; tr.sizeDelta = sr.sizeDelta;
                tr.offsetMin = sr.offsetMin; tr.offsetMax = sr.offsetMax;
            }
            map[st] = t;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachCloned(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabledSilently = b.enabled;
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = t;
                t.children.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Serialization.SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 7) return value;
            if (value is Delegate) return null;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (t.IsValueType || !Serialization.IsSerializable(t)) return value;
            var obj = Serialization.NewInstance(t);
            CopyFields(value, obj, map, depth + 1);
            return obj;
        }
    }
}
