// Stand-in for Unity's legacy animation: linear curves on localPosition, played frame by frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only three of Unity's wrap modes exist here; Loop and PingPong are absent.
	/// </summary>
	public enum WrapMode
	{
		Default,
		Once,
		ClampForever,
	}

	public enum PlayMode
	{
		StopSameLayer,
		StopAll,
	}

	public class AnimationCurve
	{
		readonly List<Vector2> mKeys = new List<Vector2>();

		public int AddKey(float time, float value)
		{
			int i = 0;
			while (i < mKeys.Count && mKeys[i].x < time)
			{
				i++;
			}
			if (i < mKeys.Count && mKeys[i].x == time)
			{
				return -1;
			}
			mKeys.Insert(i, new Vector2(time, value));
			return i;
		}

		/// <summary>
		/// Interpolates in straight lines between neighbouring keys, whereas Unity evaluates cubic
		/// Hermite segments shaped by each key's tangents.
		/// </summary>
		public float Evaluate(float time)
		{
			if (mKeys.Count == 0)
			{
				return 0f;
			}
			if (time <= mKeys[0].x)
			{
				return mKeys[0].y;
			}
			for (int i = 1; i < mKeys.Count; i++)
			{
				if (time < mKeys[i].x)
				{
					Vector2 a = mKeys[i - 1];
					Vector2 b = mKeys[i];
					return a.y + (b.y - a.y) * (time - a.x) / (b.x - a.x);
				}
			}
			return mKeys[mKeys.Count - 1].y;
		}

		internal float lastTime { get { return mKeys.Count == 0 ? 0f : mKeys[mKeys.Count - 1].x; } }
	}

	public class AnimationClip : Object
	{
		class Binding
		{
			public string path;
			public int axis;
			public AnimationCurve curve;
		}

		readonly List<Binding> mBindings = new List<Binding>();

		public WrapMode wrapMode;
		public bool legacy;

		public float length
		{
			get
			{
				float len = 0f;
				foreach (Binding b in mBindings)
				{
					len = Mathf.Max(len, b.curve.lastTime);
				}
				return len;
			}
		}

		// Only "localPosition.x|y|z" of a Transform is animated; other properties are ignored.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			int axis = Array.IndexOf(new[] { "localPosition.x", "localPosition.y", "localPosition.z" }, propertyName);
			if (type != typeof(Transform) || axis < 0)
			{
				return;
			}
			mBindings.RemoveAll(b => b.path == relativePath && b.axis == axis);
			if (curve != null)
			{
				mBindings.Add(new Binding { path = relativePath, axis = axis, curve = curve });
			}
		}

		internal void Sample(Transform root, float time)
		{
			foreach (Binding b in mBindings)
			{
				Transform t = b.path == "" ? root : root.Find(b.path);
				if (t == null)
				{
					continue;
				}
				Vector3 p = t.localPosition;
				float v = b.curve.Evaluate(time);
				if (b.axis == 0) p.x = v;
				else if (b.axis == 1) p.y = v;
				else p.z = v;
				t.localPosition = p;
			}
		}
	}

	public class AnimationState : Object
	{
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;

		public AnimationClip clip { get; private set; }

		internal AnimationState(AnimationClip clip, string stateName)
		{
			this.clip = clip;
			name = stateName;
			wrapMode = clip.wrapMode;
		}

		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> mStates = new List<AnimationState>();

		public AnimationState this[string stateName]
		{
			get { return mStates.Find(s => s.name == stateName); }
		}

		public bool isPlaying { get { return mStates.Exists(s => s.enabled); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			mStates.RemoveAll(s => s.name == newName);
			mStates.Add(new AnimationState(clip, newName));
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		// All states share one layer, so both modes stop the others.
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			// As in the engine, the legacy component plays only clips marked legacy.
			if (!state.clip.legacy)
			{
				Debug.LogWarningFormat("The AnimationClip '{0}' used by the Animation component '{1}' must be marked as Legacy.", state.clip.name, name);
				return false;
			}
			Stop();
			state.enabled = true;
			state.clip.Sample(transform, 0f);
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in mStates)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		void Update()
		{
			foreach (AnimationState s in mStates.ToArray())
			{
				if (!s.enabled)
				{
					continue;
				}
				s.time += Time.deltaTime * s.speed;
				float len = s.length;
				s.clip.Sample(transform, Mathf.Min(s.time, len));
				if ((s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default) && s.time >= len)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}

		void OnDestroy()
		{
			foreach (AnimationState s in mStates)
			{
				Object.DestroyImmediate(s);
			}
		}
	}
}
