// Stand-in for the Unity engine (not Unity's code): values, components and services that the
// game's scripts call, with only those members. The host sets the screen, input, data folder and
// system language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f)
		{
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		/// <summary>
		/// Compares each axis exactly, whereas Unity's Vector3 == treats vectors within a small
		/// tolerance as equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && v == this;
		public override int GetHashCode() => (x, y, z).GetHashCode();

		public static float Distance(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		/// <summary>Divides per axis; an axis scaled to zero gives zero.</summary>
		internal static Vector3 Divide(Vector3 a, Vector3 b) =>
			new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
	}

	/// <summary>Kept as plain Euler angles.</summary>
	public struct Quaternion
	{
		internal Vector3 euler;
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color black => new Color(0, 0, 0, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color white => new Color(1, 1, 1, 1);
	}

	public static class Mathf
	{
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(value, max));
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>An int from min to max - 1.</summary>
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum SystemLanguage { English, Japanese }

	public static class Application
	{
		/// <summary>
		/// Settable so the host can choose the data folder and language; in Unity both are
		/// read-only and come from the device.
		/// </summary>
		public static string persistentDataPath { get; set; } = ".";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 640 by 1136 unless the host sets them, whereas Unity reports the real screen
		/// size through read-only properties.
		/// </summary>
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}

	/// <summary>The host sets the state of each frame; "Fire1" is the only button.</summary>
	public static class Input
	{
		static bool down, held, up;
		public static Vector3 mousePosition { get; private set; }

		public static void Set(bool buttonDown, bool button, bool buttonUp, Vector3 position)
		{
			down = buttonDown; held = button; up = buttonUp; mousePosition = position;
		}

		public static bool GetButtonDown(string name) => name == "Fire1" && down;
		public static bool GetButton(string name) => name == "Fire1" && held;
		public static bool GetButtonUp(string name) => name == "Fire1" && up;
	}

	/// <summary>An orthographic camera.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfWidth,
			                   c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		/// <summary>The inverse of ScreenToWorldPoint, for the host.</summary>
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			float halfWidth = orthographicSize * Screen.width / Screen.height;
			return new Vector3(((w.x - c.x) / halfWidth + 1) / 2 * Screen.width,
			                   ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>An axis-aligned box: center and size times the world scale, around the world position.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>The box centre in the world, for the host.</summary>
		public Vector3 worldCenter => transform.position + Vector3.Scale(center, transform.lossyScale);
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			// Only box colliders count, and their boxes never turn with the object, whereas
			// Unity's OverlapSphere tests every collider type with its rotation.
			return Host.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>())
				.Where(b => !b.destroyed && b.enabled && Distance(b, position) <= radius).ToArray<Collider>();
		}

		static float Distance(BoxCollider box, Vector3 p)
		{
			Vector3 c = box.worldCenter, half = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
			float Axis(float v, float m, float h) => Math.Max(Math.Abs(v - m) - Math.Abs(h), 0);
			return Vector3.Distance(Vector3.zero, new Vector3(Axis(p.x, c.x, half.x), Axis(p.y, c.y, half.y), Axis(p.z, c.z, half.z)));
		}
	}

	public class Texture : Object
	{
	}

	/// <summary>Holds a name only: the textures are blank placeholders.</summary>
	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are ignored, whereas Unity makes a texture of that size.
		/// </summary>
		public Texture2D(int width, int height)
		{
		}
	}

	public class Material
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	/// <summary>Draws nothing; each renderer owns its material, copied with the object.</summary>
	public class Renderer : Component
	{
		public Material material = new Material();

		internal override Component Copy()
		{
			Renderer copy = (Renderer)base.Copy();
			copy.material = new Material { color = material.color, mainTexture = material.mainTexture };
			return copy;
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Makes no sound.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;

		public void Play()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	/// <summary>Kept in a file of the data folder, written at every change, so it lasts across launches.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string path => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Values => values ??= File.Exists(path)
			? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : string.Empty;
		public static int GetInt(string key) => int.TryParse(GetString(key), out int v) ? v : 0;
		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	/// <summary>Reads Resources/&lt;name&gt;.txt beside the built game.</summary>
	public static class Resources
	{
		/// <summary>
		/// The type argument is ignored and only a text file is looked for, so the result is a
		/// TextAsset or null, whereas Unity loads an asset of the given type from the project's
		/// Resources folders.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
		}
	}
}
