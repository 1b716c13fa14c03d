using System;
using UnityEngine;

/// <summary>
/// The shared cloud of atoms that both gentlemen may pick from.
/// </summary>
public class Cloud : MonoBehaviour
{
	const string Issue = "Local two-player duel";

	public static Cloud Instance;

	public AtomButton[] CloudButtons;

	void Awake()
	{
		Instance = this;
	}

	public void SetInteractable(bool interactable)
	{
		throw new NotImplementedException(Issue);
	}

	public void RefreshCloudToMatch(bool isPluralEnder, bool isMale)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnCloudButton(int index)
	{
		throw new NotImplementedException(Issue);
	}

	public void OnSpeak()
	{
		throw new NotImplementedException(Issue);
	}
}
