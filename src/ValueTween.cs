using System;
using System.Collections;
using UnityEngine;

// A value tweened over time on its own object: the update callback gets the value each frame, the complete callback runs at the end.
public class ValueTween : MonoBehaviour
{
	public static void Vector3(UnityEngine.Vector3 from, UnityEngine.Vector3 to, float duration, float delay, bool ignoreTimeScale, Action<UnityEngine.Vector3> onUpdate, Action onComplete)
	{
		ValueTween tween = new GameObject("ValueTween").AddComponent<ValueTween>();
		tween.StartCoroutine(tween.Run(t => onUpdate(UnityEngine.Vector3.Lerp(from, to, t)), duration, delay, ignoreTimeScale, onComplete));
	}

	IEnumerator Run(Action<float> onUpdate, float duration, float delay, bool ignoreTimeScale, Action onComplete)
	{
		float time = -delay;
		while (time < duration)
		{
			yield return null;
			time += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			if (time >= 0f)
			{
				onUpdate(Mathf.Clamp01(time / duration));
			}
		}
		if (onComplete != null)
		{
			onComplete();
		}
		Destroy(gameObject);
	}
}
