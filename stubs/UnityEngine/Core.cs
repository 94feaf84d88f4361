// Stand-in for the Unity engine's object model (no renderer): objects, components, messages,
// coroutines, transforms, scenes, time and logging, driven one frame at a time by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Holds one required type; Unity's RequireComponent also has constructors for two and
		/// three types.
		/// </summary>
		public RequireComponent(Type type) { m_Type0 = type; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		internal bool mDestroyed;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && !this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			// Outside Host.Frame a zero delay destroys at once; Unity always defers Destroy until
			// after the current frame's update loop.
			if (t > 0f || Host.sInFrame) Host.sPendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else DestroyImmediate(obj);
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject) ((GameObject)obj).DestroyTree();
			else if (obj is Component) ((Component)obj).DestroyComponent();
			else obj.mDestroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go) go.transform.root.gameObject.mKeep = true;
		}

		public static Object[] FindObjectsOfType(Type type) { return FindObjectsOfType(type, false); }
		public static Object[] FindObjectsOfType(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.sObjects.ToArray())
			{
				if (go.mDestroyed || !(includeInactive || go.activeInHierarchy)) continue;
				foreach (Component c in go.mComponents)
				{
					if (!c.mDestroyed && type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	public class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true, mTemplate, mKeep;
		Transform mTransform;
		public int layer;
		/// <summary>
		/// Any string is accepted as a tag; Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			mTemplate = Host.sBuildingTemplate;
			if (!mTemplate) Host.sObjects.Add(this);
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return !mTemplate && mActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			List<GameObject> tree = new List<GameObject>();
			Collect(tree);
			List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
			mActiveSelf = value;
			for (int i = 0; i < tree.Count; i++) tree[i].ActivationChanged(before[i]);
		}

		internal void Collect(List<GameObject> into)
		{
			into.Add(this);
			foreach (Transform child in mTransform.mChildren.ToArray()) child.gameObject.Collect(into);
		}

		internal void ActivationChanged(bool wasActive)
		{
			bool now = activeInHierarchy;
			if (now == wasActive) return;
			foreach (Component c in mComponents.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.mDestroyed) continue;
				if (now) b.Activate();
				else if (b.enabled) Host.Send(b, "OnDisable");
			}
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				if (!mTemplate) Host.sBehaviours.Add(b);
				if (activeInHierarchy) b.Activate();
			}
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return mComponents.FindAll(c => !c.mDestroyed && c is T).ConvertAll(c => (T)(object)c).ToArray(); }
		public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(false); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(tree);
			List<T> found = new List<T>();
			foreach (GameObject go in tree)
			{
				if (includeInactive || go.activeInHierarchy || go.mTemplate) found.AddRange(go.GetComponents<T>());
			}
			return found.ToArray();
		}

		/// <summary>
		/// A message no component answers is ignored; Unity's SendMessage by default requires a
		/// receiver and logs an error when none is found.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in mComponents.ToArray())
			{
				MethodInfo m = Host.FindMessage(c.GetType(), methodName, 1);
				if (m != null) m.Invoke(c, new object[] { value });
				else if ((m = Host.FindMessage(c.GetType(), methodName, 0)) != null) m.Invoke(c, null);
			}
		}
		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.sObjects.ToArray())
			{
				if (go.mDestroyed || !go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if (go.transform.parent == null && go.name == path.Substring(0, slash))
					{
						Transform t = go.transform.Find(path.Substring(slash + 1));
						if (t) return t.gameObject;
					}
				}
				else if (go.name == name) return go;
			}
			return null;
		}

		internal void DestroyTree()
		{
			if (mDestroyed) return;
			foreach (Transform child in mTransform.mChildren.ToArray()) child.gameObject.DestroyTree();
			bool active = activeInHierarchy;
			foreach (Component c in mComponents.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.mAwoken)
				{
					if (active && b.enabled) Host.Send(b, "OnDisable");
					Host.Send(b, "OnDestroy");
				}
				c.mDestroyed = true;
			}
			mDestroyed = true;
			if (mTransform.mParent != null) mTransform.mParent.mChildren.Remove(mTransform);
			Host.sObjects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }

		internal void DestroyComponent()
		{
			// Destroying a Transform silently does nothing here; Unity also keeps it but logs an
			// error.
			if (this is Transform) return;
			Behaviour b = this as Behaviour;
			if (b != null && b.mAwoken)
			{
				if (b.isActiveAndEnabled) Host.Send(b, "OnDisable");
				Host.Send(b, "OnDestroy");
			}
			mDestroyed = true;
			mGameObject.mComponents.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool mAwoken, mStarted, mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (!mAwoken || !gameObject.activeInHierarchy) return;
				Host.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && mGameObject.activeInHierarchy; } }

		internal void Activate()
		{
			if (!mAwoken)
			{
				mAwoken = true;
				Host.Send(this, "Awake");
			}
			if (mEnabled && !mDestroyed && gameObject.activeInHierarchy) Host.Send(this, "OnEnable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// On an inactive object the coroutine ends silently at its first step; Unity refuses to
		/// start it and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			Host.sCoroutines.Add(co);
			co.Step();
			return co;
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal bool mDone;
		IEnumerator mRoutine;
		object mWait;
		int mWaitFrame;
		float mWaitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mRoutine = routine; }

		internal bool Ready()
		{
			if (mWait is Coroutine) return ((Coroutine)mWait).mDone;
			if (mWait is WaitForSeconds) return Time.time + 1e-4f >= mWaitUntil;
			// Any other yielded value, WaitForEndOfFrame included, resumes in the next frame;
			// Unity resumes WaitForEndOfFrame at the end of the current frame.
			return Time.frameCount > mWaitFrame;
		}

		internal void Step()
		{
			if (mDone) return;
			if (!mOwner || !mOwner.gameObject.activeInHierarchy || !mRoutine.MoveNext())
			{
				mDone = true;
				return;
			}
			mWait = mRoutine.Current;
			mWaitFrame = Time.frameCount;
			if (mWait is IEnumerator) mWait = mOwner.StartCoroutine((IEnumerator)mWait);
			if (mWait is WaitForSeconds) mWaitUntil = Time.time + ((WaitForSeconds)mWait).mSeconds;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero, mLocalScale = Vector3.one;
		Quaternion mLocalRotation = Quaternion.identity;

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return Vector3.Scale(Inv(lossyScale), Quaternion.Inverse(rotation) * (p - position)); }

		static Vector3 Inv(Vector3 s) { return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z); }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public Transform root { get { return mParent == null ? this : mParent.root; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			List<GameObject> tree = new List<GameObject>();
			gameObject.Collect(tree);
			List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = p;
			if (p != null) p.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				mLocalScale = Vector3.Scale(scale, Inv(mParent == null ? Vector3.one : mParent.lossyScale));
			}
			for (int i = 0; i < tree.Count; i++) tree[i].ActivationChanged(before[i]);
		}

		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.mChildren.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 until a host sets them; Unity's width and height are read-only and
		/// report the actual screen.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// A settable folder under the system temp path; in Unity the property is read-only and
		/// points at a per-platform application folder.
		/// </summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-stub-data");
		public static int targetFrameRate { get; set; } = -1;

		internal static void Log(LogType type, string message, string trace)
		{
			Console.WriteLine("[" + type + "] " + message);
			if (logMessageReceived != null) logMessageReceived(message, trace ?? "", type);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Settable and true by default here; Unity's isDebugBuild is read-only and reflects how
		/// the player was built.
		/// </summary>
		public static bool isDebugBuild { get; set; } = true;

		public static void Log(object message) { Application.Log(LogType.Log, "" + message, null); }
		/// <summary>
		/// The context is ignored; in Unity it links the console entry to that object.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Application.Log(LogType.Warning, "" + message, null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Application.Log(LogType.Error, "" + message, null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Application.Log(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static string sActive = "Main";

		public static Scene GetActiveScene() { return new Scene { name = sActive }; }

		// Everything that was not kept with DontDestroyOnLoad goes with the old scene.
		public static void LoadScene(string sceneName)
		{
			foreach (GameObject go in Host.sObjects.ToArray())
			{
				if (go.transform.parent == null && !go.mKeep) Object.Destroy(go);
			}
			// The name changes at once and no scene content is created; Unity finishes loading the
			// named scene in the next frame.
			sActive = sceneName;
		}
	}
}
