// Stand-in for the iTween tween plug-in and its iTweenPath component: a tween is a component on its
// target that advances each frame, calls its callbacks by name and dies with the target.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuint, easeInQuart, easeInOutQuart, easeInBack }
	public enum LoopType { pingPong }

	enum Kind { Move, Scale, Value }

	Kind kind;
	Vector3 from, to;
	Vector3[] path;
	bool local, pingPong;
	float duration, elapsed;
	EaseType ease;
	string onupdate, oncomplete;
	GameObject completeTarget;
	object completeParams;

	// Axes not named stay; "speed" is distance per second.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args["islocal"] is true;
		var start = local ? target.transform.localPosition : target.transform.position;
		var path = args["path"] is Vector3[] nodes ? new[] { start }.Concat(nodes).ToArray() : null;
		var tween = Begin(target, args, Kind.Move, start, path == null ? Axes(args, start) : path.Last());
		tween.path = path;
		tween.local = local;
		if (args.Contains("speed"))
			tween.duration = (path == null ? Vector3.Distance(start, tween.to) : Length(path, path.Length - 1)) / Convert.ToSingle(args["speed"]);
	}

	public static void MoveAdd(GameObject target, Hashtable args)
	{
		var start = target.transform.localPosition;
		Begin(target, args, Kind.Move, start, start + Axes(args, Vector3.zero)).local = true;
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		var scale = target.transform.localScale;
		Begin(target, args, Kind.Scale, scale, Axes(args, scale));
	}

	// Starts at the given scale and returns to the current one.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		var scale = target.transform.localScale;
		var start = Axes(args, scale);
		target.transform.localScale = start;
		Begin(target, args, Kind.Scale, start, scale);
	}

	public static void ValueTo(GameObject target, Hashtable args) =>
		Begin(target, args, Kind.Value, new Vector3(Convert.ToSingle(args["from"]), 0, 0), new Vector3(Convert.ToSingle(args["to"]), 0, 0));

	// Ends every tween on that object.
	public static void Stop(GameObject target)
	{
		foreach (var tween in target.components.OfType<iTween>().ToList())
			tween.End();
	}

	/// <summary>
	/// A "z" argument is ignored and z always kept; iTween itself moves that axis too.
	/// </summary>
	static Vector3 Axes(Hashtable args, Vector3 v) =>
		new Vector3(args.Contains("x") ? Convert.ToSingle(args["x"]) : v.x, args.Contains("y") ? Convert.ToSingle(args["y"]) : v.y, v.z);

	static iTween Begin(GameObject target, Hashtable args, Kind kind, Vector3 from, Vector3 to)
	{
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.from = from;
		tween.to = to;
		tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		// Without an easetype this stub eases linearly; iTween's own default is easeOutExpo.
		tween.ease = args["easetype"] is EaseType ease ? ease : EaseType.linear;
		tween.pingPong = args["looptype"] is LoopType.pingPong;
		tween.onupdate = args["onupdate"] as string;
		tween.oncomplete = args["oncomplete"] as string;
		tween.completeTarget = args["oncompletetarget"] as GameObject ?? target;
		tween.completeParams = args["oncompleteparams"];
		return tween;
	}

	static float Length(Vector3[] points, int count)
	{
		float length = 0;
		for (int i = 0; i < count; i++)
			length += Vector3.Distance(points[i], points[i + 1]);
		return length;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t;
		if (pingPong)
		{
			float cycle = elapsed % (2 * duration) / duration;
			t = cycle <= 1 ? cycle : 2 - cycle;
		}
		else
			t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
		Apply(Ease(t));
		if (pingPong || t < 1)
			return;
		End();
		if (oncomplete == null)
			return;
		if (completeParams == null)
			completeTarget.SendMessage(oncomplete);
		else
			completeTarget.SendMessage(oncomplete, completeParams);
	}

	void End()
	{
		destroyed = true;
		gameObject.components.Remove(this);
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeInOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (1 - t) * (1 - t) * (1 - t) * (1 - t);
			case EaseType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
			default: return t;
		}
	}

	void Apply(float t)
	{
		if (kind == Kind.Value)
		{
			if (onupdate != null)
				gameObject.SendMessage(onupdate, from.x + (to.x - from.x) * t);
			return;
		}
		var value = kind == Kind.Move && path != null ? PathPoint(t) : from + (to - from) * t;
		if (kind == Kind.Scale)
			transform.localScale = value;
		else if (local)
			transform.localPosition = value;
		else
			transform.position = value;
	}

	// The point at that share of the path's length.
	Vector3 PathPoint(float t)
	{
		// Walks straight segments by length, whereas iTween's path moves follow a curved spline
		// through the nodes.
		float left = t * Length(path, path.Length - 1);
		for (int i = 0; i < path.Length - 1; i++)
		{
			float segment = Vector3.Distance(path[i], path[i + 1]);
			if (left <= segment && segment > 0)
				return path[i] + (path[i + 1] - path[i]) * (left / segment);
			left -= segment;
		}
		return path.Last();
	}
}

public class iTweenPath : MonoBehaviour
{
	public string pathName;
	public Vector3[] nodes;

	// The nodes of the active path of that name.
	public static Vector3[] GetPath(string requestedName) =>
		Engine.Behaviours().OfType<iTweenPath>().FirstOrDefault(p => p.pathName == requestedName)?.nodes;
}
