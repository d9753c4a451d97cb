// Stand-in for the iTween plug-in, written from the game's calls (not the plug-in's code): tweens
// of position, scale, rotation and colour run on the engine stand-in's frames, land exactly on
// their end value and fire onstart / oncomplete through SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class iTween
{
	public enum EaseType { linear, easeOutBounce, easeInBounce, easeInBack, easeOutCubic }

	internal class Tween
	{
		public GameObject target;
		public string type;
		public Hashtable args;
		public float delay, time, elapsed;
		public bool running;
		public Func<Hashtable, Action<float>> begin;
		public Action<float> apply;
	}

	internal static readonly List<Tween> tweens = new List<Tween>();

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "moveTo", args, a => {
			Vector3 from = target.transform.position;
			// Path points are joined by straight segments at even shares of the progress, whereas
			// iTween moves along a curve through them; with three points, p 0.75 is halfway along
			// the second segment.
			if (a["path"] is Vector3[] path) {
				Vector3[] points = new[] { from }.Concat(path).ToArray();
				return p => target.transform.position = OnPath(points, p);
			}
			Vector3 to = Axes(a["position"] as Vector3? ?? from, a);
			return p => target.transform.position = Lerp(from, to, p);
		});
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Vector3 to = target.transform.position;
		Vector3 from = Axes(args["position"] as Vector3? ?? to, args);
		target.transform.position = from;
		Launch(target, "moveFrom", args, a => p => target.transform.position = Lerp(from, to, p));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, "moveBy", args, a => {
			Vector3 from = target.transform.position;
			Vector3 to = from + Axes(a["amount"] as Vector3? ?? Vector3.zero, a);
			return p => target.transform.position = Lerp(from, to, p);
		});
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		MoveBy(target, new Hashtable { { "amount", amount }, { "time", time } });
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scaleTo", args, a => {
			Vector3 from = target.transform.localScale;
			Vector3 to = Axes(a["scale"] as Vector3? ?? from, a);
			return p => target.transform.localScale = Lerp(from, to, p);
		});
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, new Hashtable { { "scale", scale }, { "time", time } });
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 to = target.transform.localScale;
		Vector3 from = Axes(args["scale"] as Vector3? ?? to, args);
		target.transform.localScale = from;
		Launch(target, "scaleFrom", args, a => p => target.transform.localScale = Lerp(from, to, p));
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		ScaleFrom(target, new Hashtable { { "scale", scale }, { "time", time } });
	}

	public static void ShakeScale(GameObject target, Hashtable args)
	{
		Shake(target, "shakeScale", args, () => target.transform.localScale, v => target.transform.localScale = v);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Shake(target, "shakePosition", args, () => target.transform.position, v => target.transform.position = v);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, "rotateTo", args, a => {
			Vector3 from = target.transform.localEulerAngles;
			Vector3 to = Axes(from, a);
			return p => target.transform.localEulerAngles = Lerp(from, to, p);
		});
	}

	/// <summary>Amounts are turns: 1 is 360 degrees.</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, "rotateBy", args, a => {
			Vector3 from = target.transform.localEulerAngles;
			Vector3 to = from + Axes(a["amount"] as Vector3? ?? Vector3.zero, a) * 360f;
			return p => target.transform.localEulerAngles = Lerp(from, to, p);
		});
	}

	/// <summary>Tints the object's own renderer.</summary>
	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, "colorTo", args, a => {
			// Children are left untinted, whereas iTween's ColorTo tints them too unless
			// includechildren is false.
			Material material = target.GetComponent<Renderer>()?.material ?? new Material();
			Color from = material.color, to = (Color)a["color"];
			return p => material.color = Lerp(from, to, p);
		});
	}

	public static void ColorFrom(GameObject target, Color color, float time)
	{
		Material material = target.GetComponent<Renderer>()?.material ?? new Material();
		Color to = material.color;
		material.color = color;
		Launch(target, "colorFrom", new Hashtable { { "time", time } }, a => p => material.color = Lerp(color, to, p));
	}

	public static void Stop(GameObject target)
	{
		tweens.RemoveAll(t => t.target == target);
	}

	/// <summary>Stops the tweens of one type, such as "moveTo".</summary>
	public static void Stop(GameObject target, string type)
	{
		tweens.RemoveAll(t => t.target == target && t.type.StartsWith(type, StringComparison.OrdinalIgnoreCase));
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (includechildren) {
			for (int i = 0; i < target.transform.childCount; i++) {
				Stop(target.transform.GetChild(i).gameObject, true);
			}
		}
	}

	/// <summary>Runs every tween one frame on: delay, onstart, time, the exact end value, oncomplete.</summary>
	internal static void Step(float deltaTime)
	{
		foreach (Tween t in tweens.ToList()) {
			if (!tweens.Contains(t)) {
				continue;
			}
			if (!t.target) {
				tweens.Remove(t);
				continue;
			}
			t.elapsed += deltaTime;
			if (!t.running) {
				if (t.elapsed < t.delay) {
					continue;
				}
				t.running = true;
				t.elapsed -= t.delay;
				t.apply = t.begin(t.args);
				Callback(t, "onstart");
				if (!tweens.Contains(t)) {
					continue;
				}
			}
			float p = t.time <= 0 ? 1 : Math.Min(t.elapsed / t.time, 1);
			t.apply(p >= 1 ? 1 : Ease(t.args["easetype"] as EaseType?, p));
			if (p >= 1) {
				tweens.Remove(t);
				Callback(t, "oncomplete");
			}
		}
	}

	static void Launch(GameObject target, string type, Hashtable args, Func<Hashtable, Action<float>> begin)
	{
		// Only the keys read in this file take effect; others, such as looptype or islocal, are
		// ignored, whereas iTween honours them.
		args = new Hashtable(args);
		tweens.Add(new Tween {
			target = target, type = type, args = args, begin = begin,
			delay = Number(args, "delay", 0), time = Number(args, "time", 1)
		});
	}

	/// <summary>Shakes around the starting value, fading out, and ends where it began.</summary>
	static void Shake(GameObject target, string type, Hashtable args, Func<Vector3> get, Action<Vector3> set)
	{
		Vector3 amount = Axes(args["amount"] as Vector3? ?? Vector3.zero, args);
		args = new Hashtable(args) { ["easetype"] = EaseType.linear };
		Launch(target, type, args, a => {
			Vector3 start = get();
			return p => set(p >= 1 ? start : start + new Vector3(amount.x * Random.Range(-1f, 1f),
				amount.y * Random.Range(-1f, 1f), amount.z * Random.Range(-1f, 1f)) * (1 - p));
		});
	}

	static void Callback(Tween t, string name)
	{
		if (t.args[name] is string method) {
			GameObject receiver = t.args[name + "target"] as GameObject ?? t.target;
			Host.Send(receiver, method, t.args.ContainsKey(name + "params") ? t.args[name + "params"] : Host.NoArg);
		}
	}

	static float Number(Hashtable args, string key, float fallback) =>
		args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;

	/// <summary>The keys x, y and z set one axis each.</summary>
	static Vector3 Axes(Vector3 v, Hashtable args) =>
		new Vector3(Number(args, "x", v.x), Number(args, "y", v.y), Number(args, "z", v.z));

	static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

	static Color Lerp(Color a, Color b, float p) =>
		new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);

	static Vector3 OnPath(Vector3[] points, float p)
	{
		float s = p * (points.Length - 1);
		int i = Math.Min((int)s, points.Length - 2);
		return Lerp(points[i], points[i + 1], s - i);
	}

	static float Ease(EaseType? ease, float p)
	{
		switch (ease) {
		case EaseType.linear: return p;
		case EaseType.easeOutCubic: return 1 - (1 - p) * (1 - p) * (1 - p);
		case EaseType.easeInBack: return p * p * (2.70158f * p - 1.70158f);
		case EaseType.easeOutBounce: return Bounce(p);
		case EaseType.easeInBounce: return 1 - Bounce(1 - p);
		default: return 1 - (float)Math.Pow(2, -10 * p);
		}
	}

	static float Bounce(float p)
	{
		if (p < 1 / 2.75f) return 7.5625f * p * p;
		if (p < 2 / 2.75f) return 7.5625f * (p -= 1.5f / 2.75f) * p + 0.75f;
		if (p < 2.5f / 2.75f) return 7.5625f * (p -= 2.25f / 2.75f) * p + 0.9375f;
		return 7.5625f * (p -= 2.625f / 2.75f) * p + 0.984375f;
	}
}
