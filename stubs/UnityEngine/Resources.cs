// Stand-in for Unity's Resources: loads files from the Resources/ folder beside the binaries
// (text, PNG size, placeholder sound and font, and a plain-text prefab format).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd(); } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object { }

	public class Font : Object { }

	public static class Resources
	{
		static Dictionary<string, Object> sCache = new Dictionary<string, Object>();
		static Dictionary<string, Type> sComponentTypes = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			Object loaded;
			if (!sCache.TryGetValue(path, out loaded))
			{
				loaded = LoadFile(path);
				sCache[path] = loaded;
			}
			return loaded;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object loaded = Load(path);
			return loaded && systemTypeInstance.IsInstanceOfType(loaded) ? loaded : null;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		static Object LoadFile(string path)
		{
			string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			foreach (string ext in new[] { ".txt", ".csv", ".json", ".bytes", ".png", ".wav", ".ttf", ".prefab" })
			{
				string file = baseName + ext;
				if (!File.Exists(file)) continue;
				byte[] data = File.ReadAllBytes(file);
				Object asset;
				switch (ext)
				{
					case ".png":
						// Only width and height are read, from the PNG header at bytes 16 and 20,
						// so the texture has no pixels, unlike Unity, which imports the image.
						asset = new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
						break;
					// Sounds and fonts come back as empty objects with none of the file's data,
					// unlike Unity, which imports the clip or font.
					case ".wav":
						asset = new AudioClip();
						break;
					case ".ttf":
						asset = new Font();
						break;
					case ".prefab":
						asset = LoadPrefab(name, File.ReadAllLines(file));
						break;
					default:
						asset = new TextAsset { bytes = data };
						break;
				}
				asset.name = name;
				return asset;
			}
			return null;
		}

		static int BigEndian(byte[] data, int at)
		{
			return data.Length < at + 4 ? 0 : (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
		}

		// One object a line, the root first: "<path below the root>: <Component>... <field>=<value>".
		// "inactive" leaves the object inactive; a field naming an asset type is loaded from Resources.
		static GameObject LoadPrefab(string name, string[] lines)
		{
			Host.sBuildingTemplate = true;
			try
			{
				GameObject root = null;
				foreach (string raw in lines)
				{
					string line = raw.Trim();
					int colon = line.IndexOf(':');
					if (line.Length == 0 || line.StartsWith("#") || colon < 0) continue;
					GameObject go = root;
					if (root == null) go = root = new GameObject(name);
					else
					{
						foreach (string part in line.Substring(0, colon).Trim().Split('/'))
						{
							Transform child = go.transform.Find(part);
							if (child == null)
							{
								child = new GameObject(part).transform;
								child.SetParent(go.transform, false);
							}
							go = child.gameObject;
						}
					}
					foreach (string word in line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
					{
						int eq = word.IndexOf('=');
						if (word == "inactive") go.mActiveSelf = false;
						else if (eq < 0) { Type type = ComponentType(word); if (go.GetComponent(type) == null) go.AddComponent(type); }
						else SetMember(go, word.Substring(0, eq), word.Substring(eq + 1));
					}
				}
				return root;
			}
			finally
			{
				Host.sBuildingTemplate = false;
			}
		}

		static Type ComponentType(string name)
		{
			Type found;
			if (sComponentTypes.TryGetValue(name, out found)) return found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) found = t;
				}
			}
			if (found == null) throw new InvalidOperationException("prefab names an unknown component: " + name);
			return sComponentTypes[name] = found;
		}

		static void SetMember(GameObject go, string member, string value)
		{
			for (int i = go.mComponents.Count - 1; i >= 0; i--)
			{
				for (Type t = go.mComponents[i].GetType(); t != null; t = t.BaseType)
				{
					FieldInfo f = t.GetField(member, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					PropertyInfo p = f != null ? null : t.GetProperty(member, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
					if (f == null && (p == null || !p.CanWrite)) continue;
					Type type = f != null ? f.FieldType : p.PropertyType;
					object parsed = Parse(type, value);
					if (f != null) f.SetValue(go.mComponents[i], parsed);
					else p.SetValue(go.mComponents[i], parsed);
					return;
				}
			}
			throw new InvalidOperationException("prefab sets an unknown member: " + member);
		}

		static object Parse(Type type, string value)
		{
			if (typeof(Object).IsAssignableFrom(type)) return Load(value, type);
			if (type.IsEnum) return Enum.Parse(type, value);
			if (type == typeof(Vector2) || type == typeof(Vector3))
			{
				string[] c = value.Split(',');
				Vector3 v = new Vector3(float.Parse(c[0], CultureInfo.InvariantCulture), float.Parse(c[1], CultureInfo.InvariantCulture),
					c.Length > 2 ? float.Parse(c[2], CultureInfo.InvariantCulture) : 0f);
				return type == typeof(Vector2) ? (object)(Vector2)v : v;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
