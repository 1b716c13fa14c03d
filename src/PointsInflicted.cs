using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The points of a hit, shown over the hit gentleman for a moment.
/// </summary>
public class PointsInflicted : MonoBehaviour
{
	public Text PointsText;
	public float Duration = 1f;

	public void Show(float points)
	{
		PointsText.text = "-" + Mathf.RoundToInt(points);
		Destroy(gameObject, Duration);
	}
}
