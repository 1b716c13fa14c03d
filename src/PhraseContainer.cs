/*
 * One log row. Awake makes sure a CanvasGroup exists and starts it at alpha 0, and FadeTo tweens
 * that alpha over 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhraseContainer : MonoBehaviour
{

	public Text MainText;
	public Text PointsText;

	CanvasGroup MyCanvasGroup;

	void Awake()
	{
		MyCanvasGroup = GetComponent<CanvasGroup>();

		if (!MyCanvasGroup) {
			MyCanvasGroup = gameObject.AddComponent<CanvasGroup> ();
		}

		if (MyCanvasGroup) {
			MyCanvasGroup.alpha = 0;

		}
	}

	public void FadeTo(float alpha) {
		if (MyCanvasGroup) {
			LeanTween.alphaCanvas(MyCanvasGroup, alpha, 0.5f);

			var outlines = MyCanvasGroup.GetComponentsInChildren<Outline>(true);

			foreach (var o in outlines) {
				Color c = o.effectColor;
				// The alpha is split across all outlines: with two outlines and 0.6, each gets
				// 0.3.
				c.a = alpha / outlines.Length;
				o.effectColor = c;
			}
		}
	}
}
