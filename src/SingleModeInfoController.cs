using System.Collections.Generic;
using Google2u;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The story mode's stage screen: a StageElement a SingleMode row, with its opponent's portrait
/// and its parrot (gold once the stage is won). The stages up to the current one can be chosen;
/// the chosen one (at first the campaign stage GameSettings keeps) shows its condition, and Play
/// starts it.
/// </summary>
public class SingleModeInfoController : MonoBehaviour
{
	public static SingleModeInfoController Instance;

	public StageElement[] StageElements;
	public ConditionElement Condition;

	int CurrentStageElementID;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		string gentelmanId = GameSettings.Instance.GetGentelmanOneId(true);
		List<GameState.GameData.CampaignStage> stages = GameState.Instance.Data.GetOrGreateGentelman(gentelmanId).CampaignStageData;
		for (int i = 0; i < StageElements.Length; i++)
		{
			int index = i;
			StageElement element = StageElements[i];
			element.PortraitImage.sprite = OSAnimationManager.Instance.GetPortrait(GentelmenListManager.GetGentelmanDesc(SingleMode.Instance.Rows[i]._OpponentID));
			foreach (UnityEngine.UI.Image parrot in element.ParrotsImages)
			{
				parrot.sprite = stages[i].Finished ? element.GoldParotSprite : element.DisabledParotSprite;
			}
			element.MyStageButton.StageIndex = i;
			element.MyStageButton.interactable = i <= GameState.Instance.GetCurrentStage(gentelmanId);
			element.MyStageButton.onClick.AddListener(() => OnStage(index));
		}
		OnStage(GameSettings.Instance.CurrentCampaignStageIndex);
	}

	public int GetCurrentStageElementID()
	{
		return CurrentStageElementID;
	}

	/// <summary>The stage is chosen: its frame lit, its condition (defeat its opponent on its scene) shown, ticked when won.</summary>
	public void OnStage(int index)
	{
		CurrentStageElementID = index;
		foreach (StageElement element in StageElements)
		{
			element.FrameImage.sprite = element.MyStageButton.StageIndex == index ? element.ActiveFrameSprite : element.NormalFrameSprite;
			element.MyStageButton.RefreshState();
		}
		SingleModeRow row = SingleMode.Instance.Rows[index];
		Condition._Text.text = string.Format(ScriptLocalization.Get("StageMenu/CONDITION"), GentelmenListManager.GetGentelmanDesc(row._OpponentID)._Name, SceneList.Instance.GetRow(row._SceneID)._Name);
		Condition.CheckIcon.gameObject.SetActive(GameState.Instance.Data.GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId(true)).CampaignStageData[index].Finished);
	}

	public void OnPlay()
	{
		GameSettings.Instance.CurrentCampaignStageIndex = CurrentStageElementID;
		GameState.Instance.LoadScene();
	}

	public void OnBack()
	{
		GameSettings.Instance.LoadScene("newselection");
	}
}
