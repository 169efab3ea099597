// Replacement for the iTween asset (not served by any registry), written from the game's calls:
// each tween is a component on the object it moves and runs in scaled time along its ease.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInCirc, easeOutExpo, easeInOutExpo, easeOutElastic, easeInOutQuad }

	enum Kind { Move, Rotate, RotateBy, Scale, Shake }

	Kind kind;
	Hashtable args;
	float time, delay, lookTime, elapsed = -1f, eased;
	EaseType ease;
	bool isLocal, moveFrom;
	Vector3 from, to, amount;
	Vector3[] path;
	Quaternion fromRotation, toRotation;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An odd trailing argument is dropped here, while iTween's own Hash logs an error and
		// returns null when given an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { launch(target, Kind.Move, args); }

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		iTween tween = launch(target, Kind.Move, args);
		tween.to = tween.position;
		tween.position = tween.target(tween.to);
		tween.moveFrom = true;
	}

	public static void RotateTo(GameObject target, Hashtable args) { launch(target, Kind.Rotate, args); }
	public static void RotateBy(GameObject target, Hashtable args) { launch(target, Kind.RotateBy, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { launch(target, Kind.Scale, args); }
	public static void ShakePosition(GameObject target, Hashtable args) { launch(target, Kind.Shake, args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			if (tween.enabled) tween.finish(false);
	}

	/// <summary>
	/// Draws nothing in this stub, while iTween draws the path with Gizmos lines.
	/// </summary>
	public static void DrawPath(Transform[] path, Color color) { }

	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		return PointOnPath(Array.ConvertAll(path, t => t.position), percent);
	}

	// A Catmull-Rom curve through the points, the ends held in place.
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int sections = path.Length - 1;
		int i = Math.Min((int)Math.Floor(Mathf.Clamp01(percent) * sections), sections - 1);
		float u = Mathf.Clamp01(percent) * sections - i;
		Vector3 a = path[Math.Max(i - 1, 0)], b = path[i], c = path[i + 1], d = path[Math.Min(i + 2, sections)];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	static float number(Hashtable args, string key, float fallback)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	static iTween launch(GameObject target, Kind kind, Hashtable args)
	{
		foreach (iTween running in target.GetComponents<iTween>())
			if (running.kind == kind && running.enabled) running.finish(false);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = number(args, "time", 1f);
		tween.delay = number(args, "delay", 0f);
		tween.lookTime = number(args, "looktime", 0f);
		tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		object ease = args["easetype"];
		tween.ease = ease is string name ? (EaseType)Enum.Parse(typeof(EaseType), name) : ease != null ? (EaseType)ease : EaseType.easeOutExpo;
		return tween;
	}

	Vector3 position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	Vector3 vector(object value) { return value is Transform t ? t.position : (Vector3)value; }

	Vector3 target(Vector3 current)
	{
		if (args.Contains("position")) return vector(args["position"]);
		return new Vector3(number(args, "x", current.x), number(args, "y", current.y), number(args, "z", current.z));
	}

	void begin()
	{
		elapsed = 0f;
		if (kind == Kind.Move)
		{
			from = position;
			to = moveFrom ? to : target(from);
			if (args.Contains("path"))
				path = args["path"] is Transform[] points ? Array.ConvertAll(points, p => p.position) : (Vector3[])args["path"];
		}
		fromRotation = isLocal ? transform.localRotation : transform.rotation;
		if (kind == Kind.Rotate) toRotation = Quaternion.Euler(vector(args["rotation"]));
		if (kind == Kind.Scale)
		{
			from = transform.localScale;
			to = (Vector3)args["scale"];
		}
		if (kind == Kind.Shake)
		{
			from = transform.localPosition;
			amount = new Vector3(number(args, "x", 0f), number(args, "y", 0f), number(args, "z", 0f));
		}
		if (kind == Kind.RotateBy)
			amount = new Vector3(number(args, "x", 0f), number(args, "y", 0f), number(args, "z", 0f)) * 360f;
	}

	void Update()
	{
		if (elapsed < 0f)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			begin();
		}
		float dt = Time.deltaTime;
		elapsed += dt;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f, e = apply(ease, t);
		if (kind == Kind.Move) position = path != null ? PointOnPath(path, e) : Vector3.LerpUnclamped(from, to, e);
		if (kind == Kind.Scale) transform.localScale = Vector3.LerpUnclamped(from, to, e);
		if (kind == Kind.Rotate)
		{
			Quaternion r = Quaternion.Slerp(fromRotation, toRotation, e);
			if (isLocal) transform.localRotation = r; else transform.rotation = r;
		}
		if (kind == Kind.RotateBy)
		{
			bool world = args.Contains("space") && (Space)args["space"] == Space.World;
			transform.Rotate(amount * (e - eased), world ? Space.World : Space.Self);
		}
		if (kind == Kind.Shake)
			transform.localPosition = t < 1f ? from + Vector3.Scale(amount * (1f - t), new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f))) : from;
		eased = e;
		if (args.Contains("looktarget") && dt > 0f)
		{
			Vector3 look = vector(args["looktarget"]) - transform.position;
			float left = Mathf.Max(lookTime - (elapsed - dt), dt);
			if (look != Vector3.zero) transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(look), dt / left);
		}
		if (t >= 1f) finish(true);
	}

	void finish(bool complete)
	{
		enabled = false;
		Destroy(this);
		if (complete && args.Contains("oncomplete"))
		{
			GameObject receiver = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			receiver.SendMessage((string)args["oncomplete"]);
		}
	}

	static float apply(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
			default: return t;
		}
	}
}
