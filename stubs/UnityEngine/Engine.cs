// Stand-in for the Unity engine's player loop: scenes, frames, messages, coroutines and destroys, as
// the host (example/) drives them. Not part of Unity's API; the scripts never call Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// While set, new GameObjects are prefab assets: no messages, kept across scene loads.
        /// </summary>
        public static bool MakingAssets;
        public static bool QuitRequested;
        public static string SceneName = "";
        public static int SceneLoads;
        /// <summary>
        /// Every exception that a message, a coroutine or a UI call threw, as it was logged.
        /// </summary>
        public static List<string> Errors = new List<string>();

        internal static List<GameObject> SceneObjects = new List<GameObject>();
        internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static List<Object> ToDestroy = new List<Object>();
        internal static double Now;

        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Steps;
            public int Frame;
            public double ResumeAt;
        }

        private static List<Routine> Routines = new List<Routine>();
        private static List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        private static int PendingScene = -1;
        private static int FrameCount;
        private static Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Registers a scene builder; the order of registration is the build order.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            int index = Scenes.FindIndex(s => s.Key == name);
            if (index < 0) Scenes.Add(new KeyValuePair<string, Action>(name, build));
            else Scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= Scenes.Count) throw new ArgumentException("Scene " + index + " is not in the build");
            PendingScene = index;
        }

        internal static void LoadScene(string name)
        {
            LoadScene(Scenes.FindIndex(s => s.Key == name));
        }

        public static IEnumerable<GameObject> Objects()
        {
            return SceneObjects.FindAll(g => !g.destroyed);
        }

        /// <summary>
        /// Runs one frame in Unity's order; ui runs as the EventSystem would, before Update.
        /// </summary>
        public static void Frame(Action ui = null)
        {
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (b.awoken && !b.started && Runs(b))
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
            // FixedUpdate runs exactly once per Frame in this stub, unlike Unity, which runs it
            // zero or more times a frame on its fixed timestep.
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (b.started && Runs(b)) Send(b, "FixedUpdate");
            }
            if (ui != null) Guard(ui);
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (b.started && Runs(b)) Send(b, "Update");
            }
            foreach (Routine r in Routines.ToArray())
            {
                // Only yield null, WaitForSeconds and WaitForEndOfFrame resume a routine here; any
                // other yielded value, such as a Coroutine, stalls it for good, whereas Unity
                // waits for a nested coroutine.
                if (r.Steps.Current == null && r.Frame < FrameCount || r.Steps.Current is WaitForSeconds && Now >= r.ResumeAt) Step(r);
            }
            foreach (Routine r in Routines.ToArray())
            {
                if (r.Steps.Current is WaitForEndOfFrame) Step(r);
            }
            while (ToDestroy.Count > 0)
            {
                Object o = ToDestroy[0];
                ToDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            if (PendingScene >= 0)
            {
                foreach (GameObject g in SceneObjects.ToArray()) DestroyNow(g);
                Routines.Clear();
                SceneName = Scenes[PendingScene].Key;
                Action build = Scenes[PendingScene].Value;
                PendingScene = -1;
                SceneLoads++;
                build();
            }
            SceneObjects.RemoveAll(g => g.destroyed);
            Behaviours.RemoveAll(b => b.destroyed);
            Routines.RemoveAll(r => r.Owner.destroyed);
            Input.previous = new HashSet<KeyCode>(Input.KeysHeld);
            Now += Time.deltaTime;
            FrameCount++;
        }

        private static bool Runs(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e.ToString());
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>
        /// Calls a message found by name on the component's own class, public or not, and returns
        /// what it returned.
        /// </summary>
        private static object Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!Messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                Messages[(type, message)] = method;
            }
            object result = null;
            if (method != null) Guard(() => result = method.Invoke(b, null));
            return result;
        }

        internal static void Awaken(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            // Only Awake is sent; Unity follows it with OnEnable on an enabled script, which this
            // stub never sends.
            Send(b, "Awake");
        }

        internal static void AwakenHierarchy(GameObject g)
        {
            if (!g.activeSelfFlag) return;
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed) Awaken(b);
            }
            foreach (Transform child in g.transform.children.ToArray()) AwakenHierarchy(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { Owner = owner, Steps = steps };
            Routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        private static void Step(Routine r)
        {
            // Only a destroyed owner ends a routine here; Unity also stops a script's coroutines
            // when its GameObject is deactivated.
            if (r.Owner.destroyed)
            {
                Routines.Remove(r);
                return;
            }
            bool more = false;
            Guard(() => more = r.Steps.MoveNext());
            if (!more)
            {
                Routines.Remove(r);
                return;
            }
            r.Frame = FrameCount;
            if (r.Steps.Current is WaitForSeconds wait) r.ResumeAt = Now + wait.Seconds;
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent, unlike Unity, which calls OnDestroy on
        /// scripts it had awoken.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in g.components) c.destroyed = true;
                g.transform.SetParent(null, true);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>
        /// Unity's serializer leaves public string fields "" and public array fields empty.
        /// </summary>
        internal static void SerializedDefaults(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsSZArray && !f.FieldType.GetElementType().IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            }
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool makingAssets = MakingAssets;
            MakingAssets = false;
            GameObject copy = CopyHierarchy(source, map, null);
            MakingAssets = makingAssets;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component from)) continue;
                // Only public fields are copied, and values other than Objects and arrays are
                // shared; Unity's Instantiate also copies private serialized fields and gives the
                // clone its own serializable objects and lists.
                foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    f.SetValue(pair.Value, Remap(f.GetValue(from), map));
                }
                SerializedDefaults((Component)pair.Value);
            }
            AwakenHierarchy(copy);
            return (T)map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map, Transform parent)
        {
            // Clones keep the source's name; Unity's Instantiate appends (Clone) to the root's
            // name.
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.transform.SetParent(parent, false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, map, copy.transform);
            return copy;
        }

        // References into the cloned hierarchy point at the clones; arrays are copied.
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        internal static Camera MainCamera()
        {
            // The first enabled camera on an active object is taken whatever its tag; Unity's
            // Camera.main only takes one tagged MainCamera.
            foreach (GameObject g in SceneObjects)
            {
                Camera c = g.GetComponent<Camera>();
                if (!g.destroyed && c != null && c.enabled && g.activeInHierarchy) return c;
            }
            return null;
        }
    }
}
