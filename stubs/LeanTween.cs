// Stand-in for LeanTween: tweens a scale or a position over the frames, with the ease, the ping-pong loops and
// the completion that the HUD asks for.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeOutCubic
}

public class LTDescr
{
	internal Transform			target;
	internal bool				move, pingPong;
	internal Vector3			from, to;
	internal float				time, elapsed;
	internal int				loopCount = 1;
	internal LeanTweenType		ease;
	internal Action				onComplete;

	public LTDescr setEase(LeanTweenType ease)
	{
		this.ease = ease;
		return this;
	}

	public LTDescr setLoopPingPong()
	{
		pingPong = true;
		return this;
	}

	public LTDescr setLoopCount(int loopCount)
	{
		this.loopCount = loopCount;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	// True once the last loop is done; a ping-pong loop runs back.
	internal bool Step()
	{
		elapsed = Math.Min(elapsed + Time.deltaTime, time * loopCount);
		int loop = Math.Min((int)(elapsed / time), loopCount - 1);
		float t = elapsed / time - loop;
		t = pingPong && loop % 2 == 1 ? 1 - t : t;
		t = ease == LeanTweenType.easeOutCubic ? 1 - (1 - t) * (1 - t) * (1 - t) : t;

		if (move)
			target.position = from + t * (to - from);
		else
			target.localScale = from + t * (to - from);

		return elapsed == time * loopCount;
	}
}

public class LeanTween : MonoBehaviour
{
	static LeanTween			runner;
	List<LTDescr>				tweens = new List<LTDescr>();

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr { target = gameObject.transform, from = gameObject.transform.localScale, to = to, time = time });
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr { target = gameObject.transform, move = true, from = gameObject.transform.position, to = to, time = time });
	}

	static LTDescr Add(LTDescr tween)
	{
		if (runner == null)
			runner = new GameObject("LeanTween").AddComponent<LeanTween>();

		runner.tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		foreach (LTDescr tween in tweens.ToArray())
		{
			if (tween.Step() && tweens.Remove(tween) && tween.onComplete != null)
				tween.onComplete();
		}
	}
}
