// Stand-in for NGUI's tweens (UITweener, TweenAlpha), written from the game's callers: an enabled tween moves its factor
// over the frames' time (unscaled by default, as NGUI) and applies it; a Once tween disables itself when it ends.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }
	public Style style = Style.Once;
	public float duration = 1f, delay;
	public bool ignoreTimeScale = true;
	float mFactor, mAmount = 1f, mStartTime;
	bool mStarted;

	float AmountPerDelta { get { return Mathf.Sign(mAmount) * (duration > 0 ? 1f / duration : 1000f); } }

	void Update()
	{
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!mStarted) { mStarted = true; mStartTime = time + delay; }
		if (time < mStartTime) return;
		mAmount = AmountPerDelta;
		mFactor += mAmount * (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
		if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mAmount = -mAmount;
		}
		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
		}
		else OnUpdate(mFactor);
	}

	public void Play(bool forward)
	{
		mAmount = forward ? Mathf.Abs(mAmount) : -Mathf.Abs(mAmount);
		if (!enabled) { enabled = true; mStarted = false; }
		Update();
	}
	public void PlayForward() { Play(true); }

	protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	// The alpha goes onto the widget of this object.
	public float value
	{
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
		set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
	}
	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }
}
