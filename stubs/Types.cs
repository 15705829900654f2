// Stand-in for the game engine's value types, assets and services that the scripts call: vectors,
// colours, Mathf, Random, Time, Input, Debug, Resources (blank placeholder art), audio, renderers,
// PlayerPrefs (a plain text file), Application, WWW (a real HTTP GET) and the Android plug-in class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 zero => new Vector2(0, 0);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public override string ToString() => $"({x:0.##}, {y:0.##})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 zero => new Vector3(0, 0, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1, 1);

		public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		// The upper bound is excluded.
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// Never returns max, as NextDouble stays below 1; Unity's float Range includes both
		/// bounds.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Input
	{
		/// <summary>
		/// Only the left button can ever read as held here; Unity also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && Engine.MouseHeld;
	}

	public static class Debug
	{
		public static void LogError(object message) => Console.WriteLine("error: " + message);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	public class Sprite : Object
	{
	}

	// A named placeholder with a length in seconds.
	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	// The art is missing: every path gives a blank placeholder named by that path.
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			// A new path makes a placeholder of T instead of giving null as Unity does for a
			// missing asset; later loads of that path return the cached object.
			if (!assets.TryGetValue(path, out var asset))
			{
				asset = (Object)Activator.CreateInstance(typeof(T), true);
				asset.name = path;
				assets[path] = asset;
			}
			return asset as T;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1;
		[NonSerialized] bool playing;
		[NonSerialized] double started;

		// Playing while the clip's length has not run out, or it loops.
		public bool isPlaying => playing && clip != null && (loop || Engine.time - started < clip.length);

		public void Play()
		{
			playing = true;
			started = Engine.time;
			if (!mute && clip != null)
				Console.WriteLine("sound: " + clip.name);
		}

		public void Stop() => playing = false;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Animator : Behaviour
	{
		public string trigger;

		public void SetTrigger(string name) => trigger = name;
	}

	public class PlayerPrefsException : Exception
	{
	}

	// Kept for real in a plain text file under persistentDataPath, one key a line: key, a tab, value.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('\t')))
							values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
				}
				return values;
			}
		}

		internal static void Forget() => values = null;

		public static void SetString(string key, string value) => Values[key] = value;
		public static string GetString(string key) => Values.TryGetValue(key, out var value) ? value : "";
		public static void SetInt(string key, int value) => Values[key] = value.ToString();
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var value) && int.TryParse(value, out var i) ? i : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");

		// No renderer: a blank placeholder file.
		public static void CaptureScreenshot(string filename)
		{
			Directory.CreateDirectory(persistentDataPath);
			// An empty file is written at once; Unity writes a PNG image of the screen at the end
			// of the frame.
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]);
		}
	}

	// A real HTTP GET in the background; done when answered or failed.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		volatile bool done;

		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone => done;

		public WWW(string url)
		{
			client.GetStringAsync(url).ContinueWith(task =>
			{
				if (task.IsCompletedSuccessfully)
					text = task.Result;
				else
					error = task.Exception.GetBaseException().Message;
				done = true;
			});
		}
	}

	// Stand-in for the Android ad-wall plug-in: prints the call.
	public class AndroidJavaClass
	{
		readonly string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		/// <summary>
		/// The arguments are ignored.
		/// </summary>
		public void CallStatic(string methodName, params object[] args) => Console.WriteLine("plugin: " + className + "." + methodName);
	}
}
