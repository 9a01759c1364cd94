using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar on a filled Image: TweenAdd moves its value (0..1) to a new one over half a second.
/// </summary>
public class UGUISlider : MonoBehaviour
{
	public float Value;

	public void TweenAdd(float value, ED_Void callback = null, Ease ease = Ease.Linear)
	{
		Image image = GetComponent<Image>();
		// A new value replaces the running tween, which starts from where the bar is now.
		DOTween.Kill(this, false);
		DOTween.To(() => Value, (v) =>
		{
			Value = v;
			image.fillAmount = v;
		}, value, 0.5f)
			.SetEase(ease)
			.SetId(this)
			.OnComplete(() => callback?.Invoke());
	}

	private void OnDestroy()
	{
		DOTween.Kill(this, false);
	}
}
