// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour): only the members the game's scripts call, run by the frame loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		internal virtual bool Alive => !destroyed;

		static bool IsNull(Object o) => o is null || !o.Alive;

		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public override string ToString() => name;

		// Deep copy of a GameObject with its children and components; references inside the copy
		// are pointed at the copies.
		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied here; the cast throws for a component. Unity also
			// clones from a component and returns the copy's matching component.
			var source = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var copy = Clone(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component).ToList())
				CopyFields((Component)pair.Key, (Component)pair.Value, map);
			Engine.Awake(copy);
			return copy;
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, source.transform.GetType()) { tag = source.tag };
			copy.active = source.active;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (var component in source.components.Skip(1))
				map[component] = copy.Add(component.GetType(), false);
			foreach (var child in source.transform.children.ToList())
				Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		// Public fields of the game's scripts and every field of the stand-in components are copied.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
			{
				bool own = type.Assembly == typeof(Object).Assembly;
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsNotSerialized && (own || field.IsPublic))
						field.SetValue(to, Remap(field.GetValue(from), map));
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out var copy))
				return copy;
			if (value is Array array)
			{
				var result = (Array)array.Clone();
				for (int i = 0; i < result.Length; i++)
					result.SetValue(Remap(array.GetValue(i), map), i);
				return result;
			}
			return value;
		}

		// Deferred to the end of the frame; null is ignored.
		public static void Destroy(Object o)
		{
			if (o)
				Engine.destroyQueue.Add(o);
		}

		/// <summary>
		/// Does nothing here. Unity keeps such an object alive through scene loads, which this loop
		/// never performs.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
		}

		/// <summary>
		/// Only scripts are searched. Unity's FindObjectOfType also returns built-in components
		/// such as a Transform.
		/// </summary>
		public static Object FindObjectOfType(Type type) => Engine.Behaviours().FirstOrDefault(type.IsInstanceOfType);
	}

	public class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		[NonSerialized] internal bool asset;

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		// A prefab is an asset: never awake, never updated, never found; only its copies live.
		internal bool IsAsset => transform.parent == null ? asset : transform.parent.gameObject.IsAsset;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = (Transform)Add(types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform), false);
			Engine.objects.Add(this);
			foreach (var type in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(type);
		}

		internal Component Add(Type type, bool awake)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.owner = this;
			components.Add(component);
			if (awake && component is MonoBehaviour behaviour && Engine.loaded && !IsAsset && activeInHierarchy)
				Engine.Awake(behaviour);
			return component;
		}

		public Component AddComponent(Type type) => Add(type, true);
		public T AddComponent<T>() where T : Component => (T)Add(typeof(T), true);

		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		/// <summary>
		/// Changing the active state here only wakes objects or stops coroutines. OnEnable and
		/// OnDisable, which Unity sends at this point, are never called.
		/// </summary>
		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			if (value)
				Engine.Awake(this);
			else
				foreach (var behaviour in Engine.Tree(this).SelectMany(g => g.components).OfType<MonoBehaviour>())
					behaviour.routines.Clear();
		}

		// Every component's method of that name, public or private; a parameterless one takes a call
		// with a value.
		public void SendMessage(string methodName) => Send(methodName, false, null);
		public void SendMessage(string methodName, object value) => Send(methodName, true, value);

		void Send(string methodName, bool hasValue, object value)
		{
			bool found = false;
			foreach (var component in components.Where(c => !c.destroyed).ToList())
			{
				var methods = Engine.Methods(component.GetType(), methodName);
				var method = methods.FirstOrDefault(m => hasValue && m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
					?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
				if (method == null)
					continue;
				found = true;
				Engine.Call(component, method, method.GetParameters().Length == 1 ? new[] { value } : null);
			}
			if (!found)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		/// <summary>
		/// Only the plain name is matched. Unity also accepts a path such as Parent/Child.
		/// </summary>
		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }

		internal override bool Alive => !destroyed && owner.Alive;

		public T GetComponent<T>() => owner.GetComponent<T>();
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public void SetParent(Transform newParent) => parent = newParent;

		public int childCount => children.Count;

		Vector3 LossyScale => parent == null ? localScale : Vector3.Scale(parent.LossyScale, localScale);

		// Through the parents' positions and scales.
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.LossyScale, localPosition);
			set
			{
				if (parent == null)
				{
					localPosition = value;
					return;
				}
				var scale = parent.LossyScale;
				var offset = value - parent.position;
				// Rotation is not modelled, and z is not divided by the parent's scale, unlike
				// Unity's Transform.
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z);
			}
		}

		// A copy, so destroying while looping is safe.
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)Engine.Call(this, Engine.Methods(GetType(), methodName).First(), null));

		// Runs at once up to the first yield.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { routine = routine };
			if (Engine.Step(coroutine))
				routines.Add(coroutine);
			return coroutine;
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal double until;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
