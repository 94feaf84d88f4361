// Stand-in for the Unity player loop: the host (example or test) runs frames, quits and resets the
// engine; it also clones object trees for Instantiate and finds messages by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static bool sInFrame, sBuildingTemplate;
		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<Behaviour> sBehaviours = new List<Behaviour>();
		internal static List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> sPendingDestroy = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> sMessages = new Dictionary<string, MethodInfo>();

		static bool Live(Behaviour b) { return !b.mDestroyed && b.mAwoken && b.enabled && b.gameObject.activeInHierarchy; }

		// One frame: new Starts, Updates (animations and tweens included), coroutines, then destroys.
		public static void Frame()
		{
			sInFrame = true;
			try
			{
				Time.frameCount++;
				// Each frame advances a fixed 1/targetFrameRate seconds, or 1/30 when none is set;
				// Unity measures the real time between frames.
				Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
				Time.time += Time.deltaTime;
				Behaviour[] all = sBehaviours.ToArray();
				foreach (Behaviour b in all)
				{
					if (!Live(b) || b.mStarted) continue;
					b.mStarted = true;
					IEnumerator routine = Send(b, "Start") as IEnumerator;
					if (routine != null) ((MonoBehaviour)b).StartCoroutine(routine);
				}
				foreach (Behaviour b in all)
				{
					if (Live(b) && b.mStarted) Send(b, "Update");
				}
				// Each coroutine steps once a frame; one that waits on a coroutine ending in this pass
				// resumes in the next pass of the same frame.
				HashSet<Coroutine> stepped = new HashSet<Coroutine>();
				for (bool again = true; again; )
				{
					again = false;
					foreach (Coroutine co in sCoroutines.ToArray())
					{
						if (co.mDone || stepped.Contains(co) || !co.Ready()) continue;
						stepped.Add(co);
						Run(co.Step);
						again = true;
					}
				}
				sCoroutines.RemoveAll(c => c.mDone);
				List<KeyValuePair<Object, float>> due = sPendingDestroy.FindAll(p => p.Value <= Time.time + 1e-4f);
				sPendingDestroy.RemoveAll(due.Contains);
				foreach (KeyValuePair<Object, float> p in due) Object.DestroyImmediate(p.Key);
				sBehaviours.RemoveAll(b => b.mDestroyed);
			}
			finally
			{
				Input.EndFrame();
				GUI.EndFrame();
				sInFrame = false;
			}
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>
		/// Only sends OnApplicationQuit; nothing is disabled or destroyed afterwards as in a
		/// quitting Unity player.
		/// </summary>
		public static void Quit()
		{
			foreach (Behaviour b in sBehaviours.ToArray())
			{
				if (Live(b)) Send(b, "OnApplicationQuit");
			}
		}

		// Destroys everything in the scene and puts time, input, screen and scene back as at start-up.
		public static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.transform.parent == null) Object.DestroyImmediate(go);
			}
			sObjects.Clear();
			sBehaviours.Clear();
			sCoroutines.Clear();
			sPendingDestroy.Clear();
			Time.time = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.Reset();
			GUI.EndFrame();
			Screen.width = 1280;
			Screen.height = 720;
			Application.targetFrameRate = -1;
			Debug.isDebugBuild = true;
			UnityEngine.SceneManagement.SceneManager.sActive = "Main";
		}

		static void Run(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
		}

		internal static MethodInfo FindMessage(Type type, string name, int paramCount)
		{
			string key = type.FullName + ":" + name + ":" + paramCount;
			MethodInfo found;
			if (sMessages.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name == name && m.GetParameters().Length == paramCount) { found = m; break; }
				}
				if (found != null) break;
			}
			sMessages[key] = found;
			return found;
		}

		// Calls a message such as Awake or Update; like Unity, an exception is logged and play goes on.
		internal static object Send(Component target, string message)
		{
			MethodInfo m = FindMessage(target.GetType(), message, 0);
			object result = null;
			if (m != null) Run(() => result = m.Invoke(target, null));
			return result;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			// Only GameObjects and components can be cloned here; any other Object fails this
			// cast, while Unity's Instantiate copies it.
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool template = sBuildingTemplate;
			sBuildingTemplate = true;
			GameObject copy = CopyTree(source, null, map);
			sBuildingTemplate = template;
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (template) return map[original];
			List<GameObject> tree = new List<GameObject>();
			copy.Collect(tree);
			foreach (GameObject go in tree)
			{
				go.mTemplate = false;
				sObjects.Add(go);
				foreach (Component c in go.mComponents)
				{
					if (c is Behaviour) sBehaviours.Add((Behaviour)c);
				}
			}
			foreach (GameObject go in tree)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.mComponents.ToArray())
				{
					if (c is Behaviour && !c.mDestroyed) ((Behaviour)c).Activate();
				}
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.tag = source.tag;
			go.mActiveSelf = source.mActiveSelf;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (parent != null)
			{
				go.transform.mParent = parent;
				parent.mChildren.Add(go.transform);
			}
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.mComponents)
			{
				if (c is Transform || c.mDestroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.mGameObject = go;
				if (d is Behaviour) ((Behaviour)d).mEnabled = ((Behaviour)c).mEnabled;
				go.mComponents.Add(d);
				map[c] = d;
			}
			foreach (Transform child in source.transform.mChildren) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		// Copies what Unity would serialize: public and [SerializeField] fields (every field of a
		// stand-in) holding values, strings, objects, arrays or lists; references into the copied
		// tree point at the copy. Other fields keep their initial values.
		static void CopyFields(Object source, Object dest, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool stub = t.Assembly == typeof(Host).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsNotSerialized || !(stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					Type ft = f.FieldType;
					bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
					if (!(ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray || list)) continue;
					f.SetValue(dest, CopyValue(f.GetValue(source), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) return mapped;
			if (value is Array)
			{
				Array copy = (Array)((Array)value).Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
				return copy;
			}
			return value;
		}
	}
}
