// Stand-ins for Unity's LineRenderer, ParticleSystem, AudioSource, Camera, GUI.Button and QualitySettings (no renderer, no sound).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class LineRenderer : Behaviour
	{
		Vector3[] mPositions = new Vector3[0];

		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;

		public int positionCount
		{
			get { return mPositions.Length; }
			set { Array.Resize(ref mPositions, value); }
		}

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		public void SetPosition(int index, Vector3 position)
		{
			mPositions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return mPositions[index];
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	// Plays from the start, as a particle system set to play on awake.
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; } = true;
		public bool isPaused { get; private set; }

		public void Play()
		{
			isPlaying = true;
			isPaused = false;
		}

		public void Pause()
		{
			isPlaying = false;
			isPaused = true;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Only logs the clip's name; Unity plays the clip once through this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
			Debug.Log("PlayOneShot: " + (clip != null ? clip.name : "null"));
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 1f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in (Camera[])Object.FindObjectsOfType(typeof(Camera)))
				{
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				return null;
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		// Orthographic only: z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			if (!orthographic)
			{
				throw new NotSupportedException("Camera stand-in: ScreenToWorldPoint is orthographic only");
			}
			Vector3 view = ScreenToViewportPoint(position);
			float halfW = orthographicSize * Screen.width / Screen.height;
			Vector3 local = new Vector3((view.x * 2f - 1f) * halfW, (view.y * 2f - 1f) * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public static class GUI
	{
		static readonly HashSet<string> sClicked = new HashSet<string>();

		/// <summary>
		/// Draws nothing and ignores the rectangle: it reads true only for a text passed to Click
		/// this frame, where Unity's reports a user's click inside the rectangle.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			return sClicked.Contains(text);
		}

		// Host side: the button with this text reads as clicked until the frame ends.
		public static void Click(string text)
		{
			sClicked.Add(text);
		}

		internal static void EndFrame()
		{
			sClicked.Clear();
		}
	}

	public static class QualitySettings
	{
		static int sLevel;

		public static void SetQualityLevel(int index)
		{
			sLevel = index;
		}

		public static int GetQualityLevel()
		{
			return sLevel;
		}
	}
}
