// Stand-in for Unity's scene and asset loading: builds scenes, prefabs and ScriptableObjects from the JSON files in Assets/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.Video;
namespace UnityEngine
{
    internal static class SceneLoader
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.Ordinal);
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>(StringComparer.Ordinal);
        private static Dictionary<string, Type> types;

        internal static void Reset()
        {
            foreach (var a in assets.Values)
            {
                if (a is GameObject g)
                {
                    MarkDestroyed(g);
                }
                else if (!(a is null))
                {
                    a.destroyed = true;
                }
            }
            assets.Clear();
            placeholders.Clear();
            types = null;
        }

        private static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.comps)
            {
                c.destroyed = true;
            }
            foreach (var child in g.tr.children)
            {
                MarkDestroyed(child.go);
            }
        }

        // ---------- types ----------
        internal static Type ResolveType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>(StringComparer.Ordinal);
                if (EngineHost.GameAssembly != null)
                {
                    AddTypes(EngineHost.GameAssembly);
                }
                AddTypes(SerialRules.EngineAssembly);
            }
            return name != null && types.TryGetValue(name, out var t) ? t : null;
        }

        private static void AddTypes(Assembly a)
        {
            Type[] all;
            try
            {
                all = a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                all = Array.FindAll(e.Types, t => t != null);
            }
            Array.Sort(all, (x, y) => Rank(x).CompareTo(Rank(y)));
            foreach (var t in all)
            {
                if (t.IsGenericTypeDefinition || t.Name.StartsWith("<"))
                {
                    continue;
                }
                types.TryAdd(t.Name, t);
                types.TryAdd(t.FullName, t);
                types.TryAdd(t.FullName.Replace('+', '.'), t);
            }
        }

        private static int Rank(Type t)
        {
            var ns = t.Namespace ?? "";
            if (ns == "")
            {
                return 0;
            }
            if (ns == "UnityEngine")
            {
                return 1;
            }
            return ns.StartsWith("UnityEngine") ? 2 : 3;
        }

        // ---------- scenes ----------
        internal static List<GameObject> BuildScene(string name)
        {
            // A scene with no data file loads as an empty scene after a warning. Unity's
            // SceneManager refuses to load a scene missing from the build settings and logs an
            // error.
            var file = Path.Combine(EngineHost.AssetsDir ?? "", "Scenes", name + ".json");
            var ctx = new Ctx(true);
            if (!File.Exists(file))
            {
                Debug.LogWarning("Scene '" + name + "' has no data file " + file + "; it loads empty.");
                return ctx.roots;
            }
            using var doc = Parse(file);
            if (doc == null)
            {
                return ctx.roots;
            }
            if (doc.RootElement.TryGetProperty("objects", out var objects) && objects.ValueKind == JsonValueKind.Array)
            {
                foreach (var o in objects.EnumerateArray())
                {
                    ctx.roots.Add(BuildObject(o, null, false, ctx));
                }
            }
            ctx.Finish();
            return ctx.roots;
        }

        private static JsonDocument Parse(string file)
        {
            try
            {
                return JsonDocument.Parse(File.ReadAllText(file), SerialRules.ParseOptions);
            }
            catch (JsonException e)
            {
                Debug.LogError("Bad JSON in " + file + ": " + e.Message);
                return null;
            }
        }

        private static GameObject BuildObject(JsonElement e, Transform parent, bool parentUi, Ctx ctx)
        {
            var name = Str(e, "name") ?? "GameObject";
            bool ui = parentUi || (e.TryGetProperty("ui", out var uiEl) && uiEl.ValueKind == JsonValueKind.True);
            var go = new GameObject(name, ui);
            if (parent != null)
            {
                go.tr.parentT = parent;
                parent.children.Add(go.tr);
            }
            if (e.TryGetProperty("active", out var act))
            {
                go.activeSelfField = act.ValueKind != JsonValueKind.False;
            }
            var tag = Str(e, "tag");
            if (tag != null)
            {
                go.tagField = tag;
            }
            if (e.TryGetProperty("layer", out var layer))
            {
                go.layerField = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : Math.Max(0, LayerMask.NameToLayer(layer.GetString()));
            }
            if (e.TryGetProperty("components", out var comps) && comps.ValueKind == JsonValueKind.Array)
            {
                foreach (var c in comps.EnumerateArray())
                {
                    AddDataComponent(go, c, ctx);
                }
            }
            ApplyTransform(go, e, parent);
            if (e.TryGetProperty("children", out var children) && children.ValueKind == JsonValueKind.Array)
            {
                foreach (var c in children.EnumerateArray())
                {
                    BuildObject(c, go.tr, ui, ctx);
                }
            }
            return go;
        }

        private static void AddDataComponent(GameObject go, JsonElement c, Ctx ctx)
        {
            var typeName = Str(c, "type");
            var t = ResolveType(typeName);
            if (t == null || !typeof(Component).IsAssignableFrom(t))
            {
                Debug.LogWarning("Unknown component type '" + typeName + "' on " + go.name);
                return;
            }
            Component comp = null;
            if (typeof(Transform).IsAssignableFrom(t))
            {
                comp = Engine.AddComponent(go, t);
            }
            else
            {
                foreach (var existing in go.comps)
                {
                    if (existing.GetType() == t && ctx.autoAdded.Remove(existing))
                    {
                        comp = existing;
                        break;
                    }
                }
                if (comp == null)
                {
                    var before = new List<Component>(go.comps);
                    comp = Engine.AddComponent(go, t);
                    foreach (var added in go.comps)
                    {
                        if (added != comp && !before.Contains(added))
                        {
                            ctx.autoAdded.Add(added);
                            ctx.built.Add(added);
                        }
                    }
                }
                if (comp == null)
                {
                    return;
                }
                ctx.built.Add(comp);
            }
            if (c.TryGetProperty("enabled", out var en) && comp is Behaviour b)
            {
                b.enabledSelf = en.ValueKind != JsonValueKind.False;
            }
            if (c.TryGetProperty("fields", out var fields) && fields.ValueKind == JsonValueKind.Object)
            {
                ctx.pending.Add((comp, fields));
            }
        }

        private static void ApplyTransform(GameObject go, JsonElement e, Transform parent)
        {
            var t = go.tr;
            var rt = t as RectTransform;
            if (rt != null && !(parent is RectTransform) && go.GetComponent<Canvas>() != null)
            {
                rt.size = new Vector2(Screen.width, Screen.height);
                rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            }
            if (e.TryGetProperty("localScale", out var v))
            {
                t.localScl = Vec(v, t.localScl);
            }
            if (e.TryGetProperty("rotation", out v) || e.TryGetProperty("eulerAngles", out v))
            {
                t.localRot = Quaternion.Euler(v.ValueKind == JsonValueKind.Number ? new Vector3(0, 0, v.GetSingle()) : Vec(v, default));
            }
            if (rt != null)
            {
                if (e.TryGetProperty("anchorMin", out v))
                {
                    rt.aMin = Vec(v, default);
                }
                if (e.TryGetProperty("anchorMax", out v))
                {
                    rt.aMax = Vec(v, default);
                }
                if (e.TryGetProperty("pivot", out v))
                {
                    rt.pivotF = Vec(v, default);
                }
                if (e.TryGetProperty("sizeDelta", out v))
                {
                    rt.size = Vec(v, default);
                }
                if (e.TryGetProperty("anchoredPosition", out v))
                {
                    rt.anchored = Vec(v, default);
                }
            }
            if (e.TryGetProperty("localPosition", out v))
            {
                t.localPosition = Vec(v, t.localPosition);
            }
            if (e.TryGetProperty("position", out v))
            {
                t.position = Vec(v, t.position);
            }
        }

        private static Vector3 Vec(JsonElement v, Vector3 fallback)
        {
            var r = fallback;
            if (v.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (var n in v.EnumerateArray())
                {
                    float f = n.GetSingle();
                    if (i == 0) r.x = f;
                    else if (i == 1) r.y = f;
                    else if (i == 2) r.z = f;
                    i++;
                }
            }
            else if (v.ValueKind == JsonValueKind.Object)
            {
                if (v.TryGetProperty("x", out var x)) r.x = x.GetSingle();
                if (v.TryGetProperty("y", out var y)) r.y = y.GetSingle();
                if (v.TryGetProperty("z", out var z)) r.z = z.GetSingle();
            }
            return r;
        }

        private static string Str(JsonElement e, string key) =>
            e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        // ---------- assets ----------
        private static string Normalize(string path)
        {
            path = path.Replace('\\', '/').Trim().Trim('/');
            if (path.StartsWith("Assets/"))
            {
                path = path.Substring(7);
            }
            if (path.EndsWith(".json"))
            {
                path = path.Substring(0, path.Length - 5);
            }
            return path;
        }

        internal static Object LoadAsset(string path)
        {
            var key = Normalize(path);
            if (assets.TryGetValue(key, out var cached))
            {
                return cached;
            }
            var file = Path.Combine(EngineHost.AssetsDir ?? "", key + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            using var doc = Parse(file);
            if (doc == null)
            {
                return null;
            }
            var root = doc.RootElement;
            var ctx = new Ctx(false);
            var typeName = Str(root, "type");
            if (typeName != null && !root.TryGetProperty("components", out _))
            {
                var t = ResolveType(typeName);
                if (t == null || !typeof(Object).IsAssignableFrom(t))
                {
                    Debug.LogWarning("Asset " + key + ": unknown type '" + typeName + "'");
                    return null;
                }
                var name = Str(root, "name") ?? Path.GetFileName(key);
                Object obj = typeof(ScriptableObject).IsAssignableFrom(t) ? (Object)SerialRules.Create(t) : Placeholder(t, name, false);
                obj.name = name;
                assets[key] = obj;
                if (root.TryGetProperty("fields", out var fields) && fields.ValueKind == JsonValueKind.Object)
                {
                    ctx.pending.Add((obj, fields));
                }
                ctx.Finish();
                if (obj is ScriptableObject so)
                {
                    FillArt(so, ctx);
                    Engine.AwakeScriptable(so);
                }
                return obj;
            }
            var go = BuildObject(root, null, false, ctx);
            ctx.roots.Add(go);
            MarkAsset(go);
            assets[key] = go;
            ctx.Finish();
            MarkAsset(go);
            return go;
        }

        private static void MarkAsset(GameObject go)
        {
            go.asset = true;
            foreach (var c in go.tr.children)
            {
                MarkAsset(c.go);
            }
        }

        internal static List<Object> LoadAll(string folder, Type type)
        {
            var result = new List<Object>();
            var key = Normalize(folder);
            var dir = Path.Combine(EngineHost.AssetsDir ?? "", key);
            if (!Directory.Exists(dir))
            {
                return result;
            }
            var files = Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var f in files)
            {
                var rel = Path.GetRelativePath(EngineHost.AssetsDir, f);
                var o = AsType(LoadAsset(rel), type);
                if (o != null)
                {
                    result.Add(o);
                }
            }
            return result;
        }

        internal static Object AsType(Object o, Type t)
        {
            if (o is null)
            {
                return null;
            }
            if (t.IsInstanceOfType(o))
            {
                return o;
            }
            if (o is GameObject g && typeof(Component).IsAssignableFrom(t))
            {
                return g.GetComponent(t);
            }
            return null;
        }

        // ---------- placeholders ----------
        internal static Object Placeholder(Type t, string name, bool cached = true)
        {
            var key = t.FullName + "|" + name;
            if (cached && placeholders.TryGetValue(key, out var p) && !p.destroyed)
            {
                return p;
            }
            Object o;
            if (t.IsAssignableFrom(typeof(Sprite)) && t != typeof(Object))
            {
                o = BlankSprite();
            }
            else if (t.IsAssignableFrom(typeof(Texture2D)) && t != typeof(Object))
            {
                o = BlankTexture();
            }
            else if (t.IsAssignableFrom(typeof(AnimationClip)) && t.IsAbstract)
            {
                o = new AnimationClip();
            }
            else if (t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t == typeof(Object))
            {
                return null;
            }
            else
            {
                o = (Object)SerialRules.Create(t);
            }
            o.name = name;
            if (o is Material material)
            {
                material.mainTexture = BlankTexture();
            }
            if (o is VideoClip)
            {
                SetMember(o, "length", 1.0);
            }
            if (cached)
            {
                placeholders[key] = o;
            }
            return o;
        }

        private static Texture2D BlankTexture()
        {
            // Pale green and 32 px wide: the world map paints infection over the green land pixels of its city art.
            var tex = new Texture2D(32, 32, TextureFormat.ARGB32, false);
            try
            {
                var pale = new Color[32 * 32];
                for (int i = 0; i < pale.Length; i++)
                {
                    pale[i] = new Color(0.8f, 1, 0.8f, 1);
                }
                tex.SetPixels(pale);
                tex.Apply();
            }
            catch (Exception)
            {
            }
            return tex;
        }

        private static Sprite BlankSprite()
        {
            var tex = BlankTexture();
            try
            {
                var s = Sprite.Create(tex, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
                if (s != null)
                {
                    return s;
                }
            }
            catch (Exception)
            {
            }
            return (Sprite)SerialRules.Create(typeof(Sprite));
        }

        private static void SetMember(object o, string name, object value)
        {
            var t = o.GetType();
            var p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                if (p != null && p.CanWrite)
                {
                    p.SetValue(o, Convert.ChangeType(value, p.PropertyType));
                    return;
                }
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? t.GetField("<" + name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
                f?.SetValue(o, Convert.ChangeType(value, f.FieldType));
            }
            catch (Exception)
            {
            }
        }

        private static bool IsArt(Type t) =>
            typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && t != typeof(GameObject)
            && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);

        /// <summary>
        /// A ScriptableObject's null art fields that its file does not set receive blank
        /// placeholders named after the field. In Unity such references would stay null.
        /// </summary>
        private static void FillArt(Object owner, Ctx ctx)
        {
            ctx.setNames.TryGetValue(owner, out var set);
            foreach (var f in SerialRules.Fields(owner.GetType()))
            {
                if (IsArt(f.FieldType) && (set == null || !set.Contains(f.Name)) && f.GetValue(owner) is null)
                {
                    f.SetValue(owner, Placeholder(f.FieldType, f.Name));
                }
            }
        }

        private static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
        {
            { typeof(Renderer), typeof(SpriteRenderer) },
            { typeof(Collider2D), typeof(BoxCollider2D) },
            { typeof(UI.Graphic), typeof(UI.Image) },
            { typeof(UI.MaskableGraphic), typeof(UI.Image) },
            { typeof(UI.Selectable), typeof(UI.Button) },
            { typeof(EventSystems.BaseRaycaster), typeof(UI.GraphicRaycaster) },
        };

        // The unset-reference rule: what the editor would have wired.
        private static void FillUnset(Component owner, Ctx ctx)
        {
            // Unity leaves a serialized reference that the scene or prefab does not set as null.
            // Here each such field on a built component is filled instead. A GameObject or
            // Transform field gets a new child object named after the field. A component field
            // gets a matching component found on the owner, its descendants or the scene, or else
            // one added to a new child. An art field gets a blank placeholder. Fields named in the
            // data, even when set to null, are left alone.
            ctx.setNames.TryGetValue(owner, out var set);
            var fields = SerialRules.Fields(owner.GetType());
            if (fields.Count == 0)
            {
                return;
            }
            SerialRules.FillNulls(owner, 0);
            foreach (var f in fields)
            {
                var ft = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(ft) || (set != null && set.Contains(f.Name)) || !(f.GetValue(owner) is null))
                {
                    continue;
                }
                Object value = null;
                if (ft == typeof(GameObject))
                {
                    value = PlaceholderChild(owner, f.Name, false);
                }
                else if (typeof(Transform).IsAssignableFrom(ft))
                {
                    value = PlaceholderChild(owner, f.Name, ft == typeof(RectTransform)).tr;
                }
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    value = ctx.FindExisting(owner, ft);
                    if (value == null && SerialRules.IsEngineObjectType(ft))
                    {
                        // An abstract field type is filled with the concrete type mapped above, so
                        // a Renderer field gets a SpriteRenderer. Abstract types missing from the
                        // map stay null.
                        var ct = ft.IsAbstract ? (concrete.TryGetValue(ft, out var c) ? c : null) : ft;
                        if (ct != null)
                        {
                            value = Engine.AddComponent(PlaceholderChild(owner, f.Name, false), ct);
                        }
                    }
                }
                else if (IsArt(ft))
                {
                    value = Placeholder(ft, f.Name);
                }
                if (value != null)
                {
                    f.SetValue(owner, value);
                }
            }
        }

        private static GameObject PlaceholderChild(Component owner, string name, bool rect)
        {
            var parent = owner.go.tr;
            var go = new GameObject(name, rect || parent is RectTransform);
            if (go.tr is RectTransform rt)
            {
                rt.size = default;
            }
            go.tr.parentT = parent;
            parent.children.Add(go.tr);
            go.asset = owner.go.asset;
            return go;
        }

        // ---------- build context ----------
        private sealed class Ctx : IRefResolver
        {
            internal readonly bool scene;
            internal readonly List<GameObject> roots = new List<GameObject>();
            internal readonly List<(Object target, JsonElement fields)> pending = new List<(Object, JsonElement)>();
            internal readonly List<Component> built = new List<Component>();
            internal readonly HashSet<Component> autoAdded = new HashSet<Component>();
            internal readonly Dictionary<Object, HashSet<string>> setNames = new Dictionary<Object, HashSet<string>>();

            internal Ctx(bool scene)
            {
                this.scene = scene;
            }

            internal void Finish()
            {
                foreach (var (target, fields) in pending)
                {
                    var set = new HashSet<string>();
                    setNames[target] = set;
                    JsonRead.ApplyFields(target, fields, this, 0, set);
                }
                foreach (var c in built.ToArray())
                {
                    if (!c.destroyed)
                    {
                        FillUnset(c, this);
                    }
                }
                foreach (var (target, _) in pending)
                {
                    if (!(target is Component))
                    {
                        SerialRules.FillNulls(target, 0);
                    }
                }
            }

            internal GameObject FindPath(string path)
            {
                var g = Engine.FindByPath(path, roots);
                if (g == null && !scene)
                {
                    var parts = path.Trim('/').Split('/');
                    foreach (var r in roots)
                    {
                        g = Engine.Descend(r, parts, 0, true);
                        if (g != null)
                        {
                            break;
                        }
                    }
                }
                return g ?? Engine.FindByPath(path, Engine.roots);
            }

            internal Component FindExisting(Component owner, Type t)
            {
                foreach (var c in owner.go.comps)
                {
                    if (c != owner && t.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
                Component found = null;
                Func<GameObject, bool> visit = g =>
                {
                    foreach (var c in g.comps)
                    {
                        if (c != owner && t.IsInstanceOfType(c))
                        {
                            found = c;
                            return true;
                        }
                    }
                    return false;
                };
                Engine.Walk(owner.go, true, visit);
                if (found == null && scene)
                {
                    foreach (var r in roots)
                    {
                        Engine.Walk(r, true, visit);
                        if (found != null)
                        {
                            break;
                        }
                    }
                    if (found == null)
                    {
                        Engine.WalkAll(true, visit);
                    }
                }
                return found;
            }

            public Object Resolve(JsonElement v, Type t)
            {
                if (v.ValueKind == JsonValueKind.Object)
                {
                    return InstanceIdResolver.Instance.Resolve(v, t);
                }
                if (v.ValueKind != JsonValueKind.String)
                {
                    return null;
                }
                var s = v.GetString();
                if (string.IsNullOrEmpty(s))
                {
                    return null;
                }
                if (s[0] == '@')
                {
                    return ResolvePath(s.Substring(1), t);
                }
                if (s.StartsWith("asset:"))
                {
                    var o = AsType(LoadAsset(s.Substring(6)), t);
                    if (o == null)
                    {
                        Debug.LogWarning("Unresolved asset reference '" + s + "' for a " + t.Name);
                    }
                    return o;
                }
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    return ResolvePath(s, t);
                }
                // A plain string for an art type yields a blank placeholder named by that string
                // rather than any loaded asset. Repeated names share one placeholder until it is
                // destroyed.
                return Placeholder(t, s);
            }

            private Object ResolvePath(string spec, Type t)
            {
                string typeName = null;
                int hash = spec.IndexOf('#');
                if (hash >= 0)
                {
                    typeName = spec.Substring(hash + 1);
                    spec = spec.Substring(0, hash);
                }
                var go = FindPath(spec);
                if (go == null)
                {
                    Debug.LogWarning("Unresolved reference '@" + spec + "'");
                    return null;
                }
                if (t.IsAssignableFrom(typeof(GameObject)) && typeName == null)
                {
                    return go;
                }
                var ct = typeName != null ? ResolveType(typeName) : t;
                if (ct == null)
                {
                    Debug.LogWarning("Unknown type in reference '@" + spec + "#" + typeName + "'");
                    return null;
                }
                if (t == typeof(GameObject))
                {
                    return go;
                }
                Object r = typeof(Transform).IsAssignableFrom(ct) ? go.tr : go.GetComponent(ct);
                if (r == null || !t.IsInstanceOfType(r))
                {
                    Debug.LogWarning("'@" + spec + "' has no " + (typeName ?? t.Name));
                    return null;
                }
                return r;
            }

            public bool TryReadEvent(JsonElement v, Type type, object existing, out object result)
            {
                result = null;
                if (v.ValueKind != JsonValueKind.Array)
                {
                    return false;
                }
                var ev = existing as UnityEventBase ?? (UnityEventBase)SerialRules.Create(type);
                foreach (var item in v.EnumerateArray())
                {
                    if (item.ValueKind != JsonValueKind.String)
                    {
                        continue;
                    }
                    var s = item.GetString().TrimStart('@');
                    string arg = null;
                    if (s.EndsWith(")") && s.LastIndexOf('(') > 0)
                    {
                        int open = s.LastIndexOf('(');
                        arg = s.Substring(open + 1, s.Length - open - 2);
                        s = s.Substring(0, open);
                        if (arg.Length == 0)
                        {
                            arg = null;
                        }
                    }
                    int dot = s.LastIndexOf('.');
                    if (dot <= 0)
                    {
                        Debug.LogWarning("Listener '" + item.GetString() + "' needs @Path#Type.Method");
                        continue;
                    }
                    var target = ResolvePath(s.Substring(0, dot), s.IndexOf('#') >= 0 ? typeof(Component) : typeof(GameObject));
                    if (target != null)
                    {
                        ev.AddPersistent(target, s.Substring(dot + 1), arg);
                    }
                }
                result = ev;
                return true;
            }
        }
    }
}
