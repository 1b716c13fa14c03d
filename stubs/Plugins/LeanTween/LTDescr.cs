// Stand-in for the LeanTween library: one tween and its chained settings (LTDescr).
using System;
using UnityEngine;

public class LTDescr
{
	const float tolerance = 1e-4f;
	static int lastId;
	readonly int _id = ++lastId;
	internal readonly Transform trans;
	readonly bool hasTarget;
	readonly float time;
	float passed, delay, direction = 1f;
	int loopCount;
	bool started;
	AnimationCurve curve;
	internal bool done, useEstimatedTime;
	internal Action init;
	internal Action<float> apply;
	internal Action onComplete;
	internal Action<object> onCompleteObject;

	internal LTDescr(Transform trans, bool hasTarget, float time)
	{
		this.trans = trans;
		this.hasTarget = hasTarget;
		this.time = time;
	}

	public int id { get { return _id; } }
	/// <summary>
	/// Here the same increasing number as id, whereas LeanTween packs a reuse counter into uniqueId
	/// next to the pool index that id gives.
	/// </summary>
	public int uniqueId { get { return _id; } }

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(AnimationCurve easeCurve) { curve = easeCurve; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { useEstimatedTime = useUnScaledTime; return this; }

	/// <summary>Goes to the end and back <paramref name="loops"/> times; -1 for ever.</summary>
	public LTDescr setLoopPingPong(int loops)
	{
		loopCount = loops == -1 ? -1 : loops * 2;
		return this;
	}

	/// <summary>Advances by dt; true when the tween has finished (its target gone counts as finished, silently).</summary>
	internal bool Step(float dt)
	{
		if (hasTarget && !trans)
		{
			onComplete = null;
			onCompleteObject = null;
			return true;
		}
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > tolerance) return false;
			dt = Mathf.Max(-delay, 0f);
			delay = 0f;
		}
		if (!started)
		{
			started = true;
			init?.Invoke();
		}
		passed += dt * direction;
		bool legDone = direction > 0f ? passed >= time - tolerance : passed <= tolerance;
		passed = legDone ? (direction > 0f ? time : 0f) : Mathf.Clamp(passed, 0f, time);
		float ratio = passed / time;
		apply?.Invoke(curve != null ? curve.Evaluate(ratio) : ratio);
		if (!legDone) return false;
		if (loopCount > 1 || loopCount < 0)
		{
			if (loopCount > 0) loopCount--;
			direction = -direction;
			return false;
		}
		return true;
	}
}
