// Stand-in for LeanTween: a tween is a component of the object that it tweens.
using System;
using UnityEngine;

public enum LeanTweenType
{
	easeOutCubic
}

public class LeanTween : MonoBehaviour
{
	Action<Vector3>	apply;
	Vector3	from, to;
	float	time, elapsed;
	int	loopCount = 1;
	bool	pingPong, eased;
	Action	onComplete;

	public static LeanTween scale(GameObject gameObject, Vector3 to, float time)
	{
		return Tween(gameObject, gameObject.transform.localScale, to, time, v => gameObject.transform.localScale = v);
	}

	public static LeanTween move(GameObject gameObject, Vector3 to, float time)
	{
		return Tween(gameObject, gameObject.transform.position, to, time, v => gameObject.transform.position = v);
	}

	static LeanTween Tween(GameObject gameObject, Vector3 from, Vector3 to, float time, Action<Vector3> apply)
	{
		LeanTween tween = gameObject.AddComponent<LeanTween>();
		tween.from = from;
		tween.to = to;
		tween.time = time;
		tween.apply = apply;
		return tween;
	}

	public LeanTween setEase(LeanTweenType ease)
	{
		eased = ease == LeanTweenType.easeOutCubic;
		return this;
	}

	public LeanTween setLoopPingPong()
	{
		// Without setLoopCount this plays one leg only; LeanTween's own ping-pong repeats forever.
		pingPong = true;
		return this;
	}

	public LeanTween setLoopCount(int loopCount)
	{
		this.loopCount = loopCount;
		return this;
	}

	public LeanTween setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	void Update()
	{
		if (apply == null)
			return;

		elapsed = Math.Min(elapsed + Time.deltaTime, time * loopCount);
		int loop = Math.Min((int)(elapsed / time), loopCount - 1);
		float t = pingPong && loop % 2 == 1 ? loop + 1 - elapsed / time : elapsed / time - loop;
		t = eased ? 1 - (1 - t) * (1 - t) * (1 - t) : t;
		apply(from + t * (to - from));

		if (elapsed < time * loopCount)
			return;

		apply = null;

		if (onComplete != null)
			onComplete();
	}
}
