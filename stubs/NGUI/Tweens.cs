// Stand-in for the NGUI library (not the real library): tweens. Nothing animates; playing one
// applies its end value at once.
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	[System.NonSerialized]
	protected float mFactor;
	[System.NonSerialized]
	protected Direction mDirection = Direction.Forward;

	/// <summary>
	/// Forward ends at 'to', reverse at 'from'.
	/// </summary>
	public void Play(bool forward)
	{
		mDirection = forward ? Direction.Forward : Direction.Reverse;
		mFactor = forward ? 1f : 0f;
		OnUpdate(mFactor, true);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Back to the start of the last direction played: 'from' after forward, 'to' after reverse.
	/// </summary>
	public void ResetToBeginning()
	{
		mFactor = mDirection == Direction.Reverse ? 1f : 0f;
		OnUpdate(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

/// <summary>
/// Tweens the alpha of the UIRect on this object, or else of the first one below it.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect == null)
		{
			UIRect[] rects = GetComponentsInChildren<UIRect>(true);
			rect = rects.Length > 0 ? rects[0] : null;
		}
		if (rect != null)
		{
			rect.alpha = from * (1f - factor) + to * factor;
		}
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}
