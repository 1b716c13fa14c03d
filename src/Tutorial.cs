using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's explanations before the fight, one step at a time (the Next button goes on);
/// GameBaseController.OnTutorialFinished follows the last.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public Text StepText;
	/// <summary>The steps' localization terms, in order.</summary>
	public string[] Steps;

	int Step;

	public void Play()
	{
		Step = -1;
		OnNext();
	}

	public void OnNext()
	{
		if (++Step < Steps.Length)
		{
			StepText.text = ScriptLocalization.Get(Steps[Step]);
		}
		else
		{
			GameBaseController.Instance.OnTutorialFinished();
		}
	}
}
