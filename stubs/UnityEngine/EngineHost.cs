// Stand-in for the Unity player itself: the entry the console host and the tests drive (boot, frames, input, inspection).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> Log = Console.WriteLine;
        public static event Action Resetting;
        public static event Action AfterInput;
        public static event Action FixedStep;

        public static string AssetsDir { get; private set; }
        public static string DataDir { get; private set; }
        public static int Seed { get; private set; }
        public static Assembly GameAssembly { get; private set; }
        public static bool QuitRequested => Engine.quitRequested;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static Action AfterInputHandlers => AfterInput;
        internal static Action FixedStepHandlers => FixedStep;

        // A failing sink (for example a test's output after the test ended) must not break the engine.
        internal static void Write(string text)
        {
            try
            {
                Log?.Invoke(text);
            }
            catch (Exception)
            {
            }
        }

        // assetsDir null: the Assets folder of the checkout, found upward from the current or the program's folder.
        public static void Boot(string assetsDir, string dataDir, int seed)
        {
            AssetsDir = Path.GetFullPath(assetsDir ?? FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? "Assets");
            DataDir = Path.GetFullPath(dataDir ?? "savedata");
            Directory.CreateDirectory(DataDir);
            Seed = seed;
            Exceptions.Clear();
            if (Resetting != null)
            {
                foreach (Action handler in Resetting.GetInvocationList())
                {
                    try
                    {
                        handler();
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
            }
            Engine.Reset();
            SceneLoader.Reset();
            PlayerPrefs.Load(DataDir);
            Cursor.visible = true;
            Random.InitState(seed);
            GameAssembly = FindGameAssembly();
            ResetStatics(GameAssembly);
        }

        private static string FindAssets(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "Assets");
                if (Directory.Exists(candidate) && Directory.Exists(Path.Combine(dir.FullName, "src")))
                {
                    return candidate;
                }
            }
            return null;
        }

        private static Assembly FindGameAssembly()
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.GetName().Name == "Assembly-CSharp")
                {
                    return a;
                }
            }
            try
            {
                return Assembly.Load("Assembly-CSharp");
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Puts every static field of the game back to its initial value by re-running the type initialisers.
        private static void ResetStatics(Assembly game)
        {
            if (game == null)
            {
                return;
            }
            Type[] all;
            try
            {
                all = game.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                all = Array.FindAll(e.Types, t => t != null);
            }
            var set = new List<Type>();
            var seen = new HashSet<Type>();
            foreach (var t in all)
            {
                if (!t.ContainsGenericParameters && seen.Add(t))
                {
                    set.Add(t);
                }
                for (var b = t.BaseType; b != null && b.Assembly == game; b = b.BaseType)
                {
                    if (b.IsGenericType && !b.ContainsGenericParameters && seen.Add(b))
                    {
                        set.Add(b);
                    }
                }
            }
            foreach (var t in set)
            {
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly)
                    {
                        continue;
                    }
                    try
                    {
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            foreach (var t in set)
            {
                if (t.TypeInitializer == null)
                {
                    continue;
                }
                try
                {
                    // ConstructorInfo.Invoke does not run a type initialiser twice; a direct IL call does.
                    var dm = new DynamicMethod("reset_" + t.Name, null, Type.EmptyTypes, t.Module, true);
                    var il = dm.GetILGenerator();
                    il.Emit(OpCodes.Call, t.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    ((Action)dm.CreateDelegate(typeof(Action)))();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }

        /// <summary>
        /// Outside a frame the scene is built before this call returns, whereas Unity's
        /// SceneManager.LoadScene finishes loading on the next frame; inside a frame or during a
        /// load, the request is held and carried out at the end of the frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (Engine.inFrame || Engine.loading)
            {
                Engine.pendingLoad = name;
            }
            else
            {
                Engine.LoadSceneNow(name, null);
            }
        }

        public static void Frame() => Engine.Frame();

        /// <summary>
        /// Time here is counted in frames of a fixed 1/60 s, not in wall-clock seconds as in the
        /// Unity player. For example, 0.5 s gives ceil(30 − 0.001) = 30 frames, and the small
        /// subtraction stops a float product a hair above a whole number from adding a frame. The
        /// loop stops early once Quit has been requested.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60f - 1e-3);
            for (int i = 0; i < frames && !Engine.quitRequested; i++)
            {
                Engine.Frame();
            }
        }

        public static void SetMouse(float x, float y)
        {
            EngineInput.mouseX = x;
            EngineInput.mouseY = y;
        }

        // The key goes down at the next frame and up at the one after.
        public static void Key(KeyCode key)
        {
            EngineInput.pending.Add((key, true));
            EngineInput.autoRelease.Add(key);
        }

        public static void MouseDown(int button = 0) => EngineInput.pending.Add((KeyCode.Mouse0 + button, true));
        public static void MouseUp(int button = 0) => EngineInput.pending.Add((KeyCode.Mouse0 + button, false));

        // Wheel input for the next frame (Input.GetAxis("Mouse ScrollWheel")).
        public static void Scroll(float amount) => EngineInput.pendingScroll += amount;

        // Left click at the current mouse position: button down for a frame, up the next (runs both frames).
        public static void Click()
        {
            MouseDown();
            Engine.Frame();
            MouseUp();
            Engine.Frame();
        }

        // Moves the mouse to the object's centre on screen and clicks there; false when no active object has that path.
        public static bool Click(string path)
        {
            var go = FindByPath(path);
            if (go == null || !go.activeInHierarchy)
            {
                Write("[host] no active object at '" + path + "'");
                return false;
            }
            var p = ScreenPoint(go);
            SetMouse(p.x, p.y);
            Click();
            return true;
        }

        public static GameObject FindByPath(string path) => Engine.FindByPath(path, Engine.roots);

        // The object's centre in screen pixels: its rect for UI, the main camera's projection otherwise.
        public static Vector2 ScreenPoint(GameObject go)
        {
            var r = ScreenRect(go);
            if (r.HasValue)
            {
                return new Vector2(r.Value.x + r.Value.width / 2, r.Value.y + r.Value.height / 2);
            }
            var pos = go.tr.position;
            Camera cam = null;
            try
            {
                cam = Camera.main;
            }
            catch (Exception)
            {
            }
            if (cam != null)
            {
                var s = cam.WorldToScreenPoint(pos);
                return new Vector2(s.x, s.y);
            }
            return new Vector2(pos.x, pos.y);
        }

        private static Rect? ScreenRect(GameObject go)
        {
            if (go.tr is RectTransform rt)
            {
                return UI.UIHit.ScreenRect(rt);
            }
            return null;
        }

        // Lists the active objects under a path (all scenes when empty): path, screen rect or point, Text, Toggle, Slider.
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            var starts = new List<GameObject>();
            if (string.IsNullOrEmpty(path))
            {
                starts.AddRange(Engine.roots);
            }
            else
            {
                var go = FindByPath(path);
                if (go == null)
                {
                    return "[host] no object at '" + path + "'";
                }
                if (!go.activeInHierarchy)
                {
                    return "[host] '" + path + "' is inactive";
                }
                starts.Add(go);
            }
            foreach (var s in starts)
            {
                if (!s.activeInHierarchy)
                {
                    continue;
                }
                Engine.Walk(s, false, g =>
                {
                    sb.Append(ShowLine(g)).Append('\n');
                    return false;
                });
            }
            return sb.ToString().TrimEnd('\n');
        }

        public static string PathOf(Transform t)
        {
            if (t == null)
            {
                return "";
            }
            var parent = PathOf(t.parentT);
            return parent.Length == 0 ? t.go.name : parent + "/" + t.go.name;
        }

        private static string ShowLine(GameObject g)
        {
            var inv = CultureInfo.InvariantCulture;
            var sb = new StringBuilder(PathOf(g.tr));
            try
            {
                var r = ScreenRect(g);
                if (r.HasValue)
                {
                    sb.AppendFormat(inv, " [{0:0},{1:0} {2:0}x{3:0}]", r.Value.x, r.Value.y, r.Value.width, r.Value.height);
                }
                else
                {
                    var p = ScreenPoint(g);
                    sb.AppendFormat(inv, " @({0:0},{1:0})", p.x, p.y);
                }
                foreach (var c in g.comps)
                {
                    switch (c)
                    {
                        case UI.Text text:
                            sb.Append(" text=\"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
                            break;
                        case UI.Toggle toggle:
                            sb.Append(" isOn=").Append(toggle.isOn ? "true" : "false");
                            break;
                        case UI.Slider slider:
                            sb.Append(" value=").Append(slider.value.ToString("0.###", inv));
                            break;
                    }
                    if (c is UI.Selectable sel && !sel.interactable)
                    {
                        sb.Append(" (not interactable)");
                    }
                }
            }
            catch (Exception e)
            {
                sb.Append(" <" + e.GetType().Name + ">");
            }
            return sb.ToString();
        }

        // Application.Quit: OnApplicationQuit on every object, PlayerPrefs saved.
        public static void Quit() => Engine.Quit();
    }
}
