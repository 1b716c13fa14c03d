// Stand-in for the LeanTween library: tweens that advance with the engine's frames, run by a hidden
// runner (the "~LeanTween" object, kept across scenes). Only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween runner;

	static LeanTween() { Engine.ResetHooks += () => { tweens.Clear(); runner = null; }; }

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Scalar(gameObject, () => from, callOnUpdate, to, time);
	}

	public static LTDescr moveX(RectTransform rectTrans, float to, float time)
	{
		return Scalar(rectTrans.gameObject, () => rectTrans.anchoredPosition.x, v => { var p = rectTrans.anchoredPosition; p.x = v; rectTrans.anchoredPosition = p; }, to, time);
	}

	public static LTDescr moveY(RectTransform rectTrans, float to, float time)
	{
		return Scalar(rectTrans.gameObject, () => rectTrans.anchoredPosition.y, v => { var p = rectTrans.anchoredPosition; p.y = v; rectTrans.anchoredPosition = p; }, to, time);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		var t = gameObject.transform;
		return Scalar(gameObject, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, to, time);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		var t = gameObject.transform;
		return Scalar(gameObject, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, to, time);
	}

	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		var t = gameObject.transform;
		float from = 0f;
		var d = Push(gameObject, time);
		d.init = () => { from = t.eulerAngles.z; to = ClosestRot(from, to); };
		d.apply = e => { var a = t.eulerAngles; a.z = from + (to - from) * e; t.eulerAngles = a; };
		return d;
	}

	public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
	{
		return Scalar(canvasGroup.gameObject, () => canvasGroup.alpha, v => canvasGroup.alpha = v, to, time);
	}

	public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
	{
		var text = rectTransform.GetComponent<Text>();
		return Scalar(rectTransform.gameObject, () => text ? text.color.a : 1f, v => { if (text) { var c = text.color; c.a = v; text.color = c; } }, to, time);
	}

	public static LTDescr color(RectTransform rectTrans, Color to, float time)
	{
		var g = rectTrans.GetComponent<Graphic>();
		var from = Color.white;
		var d = Push(rectTrans.gameObject, time);
		d.init = () => { if (g) from = g.color; };
		d.apply = e => { if (g) g.color = new Color(from.r + (to.r - from.r) * e, from.g + (to.g - from.g) * e, from.b + (to.b - from.b) * e, from.a + (to.a - from.a) * e); };
		return d;
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Push(null, delayTime).setOnComplete(callback);
	}

	public static LTDescr delayedCall(float delayTime, Action<object> callback)
	{
		var d = Push(null, delayTime);
		d.onCompleteObject = callback;
		return d;
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (var d in tweens.ToArray())
			if (d.trans && d.trans.gameObject == gameObject) Remove(d);
	}

	public static void cancel(int uniqueId)
	{
		var d = tweens.Find(x => x.id == uniqueId);
		if (d != null) Remove(d);
	}

	public static void cancelAll()
	{
		foreach (var d in tweens) d.done = true;
		tweens.Clear();
	}

	static LTDescr Scalar(GameObject go, Func<float> get, Action<float> set, float to, float time)
	{
		float from = 0f;
		var d = Push(go, time);
		d.init = () => from = get();
		d.apply = e => set(from + (to - from) * e);
		return d;
	}

	static LTDescr Push(GameObject go, float time)
	{
		if (!runner)
		{
			var host = new GameObject("~LeanTween");
			DontDestroyOnLoad(host);
			runner = host.AddComponent<LeanTween>();
		}
		var d = new LTDescr(go ? go.transform : null, go != null, Mathf.Max(time, Mathf.Epsilon));
		// The list has no cap, unlike LeanTween's fixed pool of simultaneous tweens, which warns
		// when it runs full.
		tweens.Add(d);
		return d;
	}

	static void Remove(LTDescr d)
	{
		d.done = true;
		tweens.Remove(d);
	}

	static float ClosestRot(float from, float to)
	{
		float best = to;
		foreach (var c in new[] { to - 360f, to + 360f })
			if (Mathf.Abs(c - from) < Mathf.Abs(best - from)) best = c;
		return best;
	}

	void Update()
	{
		if (this != runner) return;
		foreach (var d in tweens.ToArray())
		{
			if (d.done) continue;
			try
			{
				if (!d.Step(d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime)) continue;
				Remove(d);
				d.onComplete?.Invoke();
				// Always null: this stub has no setOnCompleteParam, through which LeanTween would
				// hand over a chosen object.
				d.onCompleteObject?.Invoke(null);
			}
			catch (Exception e)
			{
				Remove(d);
				Debug.LogException(e);
			}
		}
	}
}
