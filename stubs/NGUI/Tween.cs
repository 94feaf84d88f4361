// Stand-in for NGUI's colour and alpha tweens: move a UIWidget's colour or alpha to a target over time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration;
	protected UIWidget mWidget;
	float mElapsed;

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tw = go.GetComponent<T>();
		if (tw == null)
		{
			tw = go.AddComponent<T>();
		}
		tw.mWidget = go.GetComponent<UIWidget>();
		tw.duration = duration;
		tw.mElapsed = 0f;
		tw.enabled = true;
		return tw;
	}

	// Sets the value at factor 0..1; at 1 exactly the target.
	protected abstract void Sample(float factor);

	protected void Finish()
	{
		Sample(1f);
		enabled = false;
	}

	/// <summary>
	/// Advances by the scaled Time.deltaTime and plays once with a linear factor. NGUI's tweener
	/// also offers a start delay, loop and ping-pong styles, and easing.
	/// </summary>
	void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed >= duration)
		{
			Finish();
		}
		else
		{
			Sample(mElapsed / duration);
		}
	}
}

public class TweenColor : UITweener
{
	public Color from;
	public Color to;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tw = Begin<TweenColor>(go, duration);
		tw.from = tw.mWidget.color;
		tw.to = color;
		if (duration <= 0f)
		{
			tw.Finish();
		}
		return tw;
	}

	protected override void Sample(float factor)
	{
		mWidget.color = factor >= 1f ? to : Color.Lerp(from, to, factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from;
	public float to;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tw = Begin<TweenAlpha>(go, duration);
		tw.from = tw.mWidget.alpha;
		tw.to = alpha;
		if (duration <= 0f)
		{
			tw.Finish();
		}
		return tw;
	}

	protected override void Sample(float factor)
	{
		mWidget.alpha = factor >= 1f ? to : Mathf.Lerp(from, to, factor);
	}
}
