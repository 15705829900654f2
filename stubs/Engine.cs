// Stand-in for the game engine's player loop: loading the one scene, Awake/Start/Update, coroutines,
// deferred Destroy and quitting. The host in play/ builds the scene and drives the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static bool loaded;
		internal static double time;
		static int frameCount;
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		public static bool MouseHeld { get; set; }

		// Forgets the last scene, its clock and its saved preferences.
		public static void Reset()
		{
			foreach (var o in objects)
				o.destroyed = true;
			objects.Clear();
			destroyQueue.Clear();
			loaded = false;
			time = 0;
			Time.time = 0;
			MouseHeld = false;
			PlayerPrefs.Forget();
		}

		// Marks a prefab: built apart from the scene, never awake, never updated, never found.
		public static GameObject Asset(GameObject prefab)
		{
			prefab.asset = true;
			return prefab;
		}

		// Awake in creation order once the whole scene is built.
		public static void Load()
		{
			loaded = true;
			foreach (var g in objects.ToList())
				Awake(g);
		}

		/// <summary>
		/// Each frame sends only Start and Update. Unity's player loop also sends OnEnable,
		/// FixedUpdate and LateUpdate, which never reach a script here.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			frameCount++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			Time.time = (float)time;
			StartNew();
			var behaviours = Behaviours().ToList();
			foreach (var b in behaviours.Where(b => b.started && b.enabled && Runs(b)))
				Call(b, "Update");
			foreach (var b in behaviours)
				foreach (var c in b.routines.ToList())
					if (Runs(b) && b.routines.Contains(c) && Ready(c) && !Step(c))
						b.routines.Remove(c);
			StartNew();
			FlushDestroyed();
		}

		// Start before the first Update; what is made during a frame starts before the frame ends.
		static void StartNew()
		{
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours().Where(b => !b.started && b.awoken && b.enabled).ToList()).Count > 0)
				foreach (var b in fresh.Where(Runs))
				{
					b.started = true;
					Call(b, "Start");
				}
		}

		public static void Quit()
		{
			foreach (var b in Behaviours().ToList())
				Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.IsAsset && g.activeInHierarchy);

		internal static IEnumerable<MonoBehaviour> Behaviours() =>
			Live().SelectMany(g => g.components.OfType<MonoBehaviour>().Where(b => !b.destroyed));

		public static IEnumerable<GameObject> Tree(GameObject g) =>
			new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

		static bool Runs(MonoBehaviour b) => b.Alive && b.gameObject.activeInHierarchy;

		internal static void Awake(GameObject g)
		{
			if (!loaded || g.IsAsset)
				return;
			foreach (var o in Tree(g).Where(o => o.activeInHierarchy).ToList())
				foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
					Awake(b);
		}

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (!methodCache.TryGetValue((type, name), out var found))
			{
				var list = new List<MethodInfo>();
				for (var t = type; t != null; t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				methodCache[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		static void Call(Component target, string name)
		{
			var method = Methods(target.GetType(), name).FirstOrDefault(m => m.GetParameters().Length == 0);
			if (method != null)
				Call(target, method, null);
		}

		// An exception in a script is printed and the frame goes on.
		internal static object Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("exception: " + e.InnerException);
				return null;
			}
		}

		internal static bool Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Console.WriteLine("exception: " + e);
				return false;
			}
			c.frame = frameCount;
			c.until = c.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
			return more;
		}

		static bool Ready(Coroutine c)
		{
			if (c.frame == frameCount)
				return false;
			if (c.routine.Current is WWW www)
				return www.isDone;
			return time >= c.until - 1e-6;
		}

		/// <summary>
		/// Destroyed objects are only marked and dropped. The OnDisable and OnDestroy messages that
		/// Unity sends to their scripts are never sent.
		/// </summary>
		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				var batch = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (var o in batch)
				{
					if (o is GameObject g)
					{
						foreach (var dead in Tree(g).ToList())
						{
							dead.destroyed = true;
							objects.Remove(dead);
						}
						g.transform.parent = null;
					}
					else if (o is Component component)
					{
						component.destroyed = true;
						component.gameObject.components.Remove(component);
					}
				}
			}
		}
	}
}
