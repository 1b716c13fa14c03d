/*
 * Fills an info panel from a character row (vulnerabilities and bio) or a scene row (info text,
 * vulnerabilities hidden).
 */
using UnityEngine;
using UnityEngine.UI;

public class WorkshopSelectionInfo : MonoBehaviour
{
	public Text Label;
	public RectTransform Vulnerabilities;
	public Text VulnerabilitiesText;
	public Text InfoText;

	public RectTransform RectTransform;

	void Awake()
	{
		RectTransform = GetComponent<RectTransform>();
	}

	public void SetGentelman(Google2u.GentelmenListRow gentelmanDesc)
	{
		Vulnerabilities.gameObject.SetActive(true);
		VulnerabilitiesText.text = gentelmanDesc._VulnerabilityDesc;
		InfoText.text = gentelmanDesc._Bio;
		Label.text = "Bio";
	}

	public void SetScene(Google2u.SceneListRow sceneDesc)
	{
		// Scenes have no vulnerabilities, so that block is hidden.
		Vulnerabilities.gameObject.SetActive(false);
		Label.text = "Info";
		InfoText.text = sceneDesc._Info;
	}

}
