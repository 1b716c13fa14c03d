/*
 * Texts of one vote row, set on the prefab for VotePanel to fill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class VotePanelEntry : MonoBehaviour
{
	public Text NrText;

	public Text NickText;

	public Text ScoreText;

	public int ScoreInt;
}
