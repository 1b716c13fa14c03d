using System;
using UnityEngine;

/// <summary>
/// The wheel of the workshop selection scene: it owns the WorkshopSelectionElement slots, turns
/// the chosen one to the middle, and rises and falls with the scene.
/// </summary>
public class WorkshopSelectionWheeler : MonoBehaviour
{
	const float DownY = -300f;
	const float InfoHiddenX = 800f;

	public static WorkshopSelectionWheeler Instance;

	/// <summary>The slots from left to right; the one at MiddleIndex starts in the middle.</summary>
	public WorkshopSelectionElement[] Elements;

	/// <summary>Colour, width and x position of each slot, indexed by MiddleIndex + slot index.</summary>
	public Color[] Colors;
	public float[] Widths;
	public float[] Positions;
	public int MiddleIndex;

	public int Offset;
	public int GentelmanOrSceneOffset;

	/// <summary>True when the wheel lists the owned mods of WorkshopController.VisibleModsBySource.</summary>
	public bool OnlyMods;

	bool SelectionApproved;
	bool InfoSliding;

	void Awake()
	{
		Instance = this;
		(transform as RectTransform).anchoredPosition = new Vector2(0f, DownY);
		for (int i = 0; i < Elements.Length; i++)
		{
			Elements[i].Index = i - MiddleIndex;
		}
	}

	void Start()
	{
		WorkshopSelectionFrame.Instance.LeftButton.onClick.AddListener(() => OnSelect(-1));
		WorkshopSelectionFrame.Instance.RightButton.onClick.AddListener(() => OnSelect(1));
		SetupGentelman();
	}

	public bool IsSelectionApproved()
	{
		return SelectionApproved;
	}

	public void RiseUp()
	{
		WorkshopSelectionController.Instance.OnRiseUp();
		Move(0f, 0f, () =>
		{
			SelectionApproved = false;
			EnableAllElements(true);
			WorkshopSelectionFrame.Instance.ShowHands();
			WorkshopSelectionFrame.Instance.UpdateInfoButton();
			WorkshopSelectionController.Instance.OnRiseUpFinished();
			WorkshopSelectionController.Instance.SetPortrait(GetSelected());
		});
	}

	public void FallDown(float delay, Action onFinished)
	{
		EnableAllElements(false);
		GetSelected().OnFallDown();
		WorkshopSelectionFrame.Instance.HideHands();
		WorkshopSelectionFrame.Instance.HideInfoButton();
		Move(DownY, delay, () =>
		{
			WorkshopSelectionFrame.Instance.OnFallDownFinished();
			if (onFinished != null)
			{
				onFinished();
			}
			WorkshopSelectionController.Instance.OnFallDownFinished();
		});
	}

	void Move(float y, float delay, Action onComplete)
	{
		LeanTween.moveY(WorkshopSelectionFrame.Instance.transform as RectTransform, y, 0.25f).setDelay(delay);
		LeanTween.moveY(transform as RectTransform, y, 0.25f).setDelay(delay).setOnComplete(onComplete);
	}

	/// <summary>Fills every slot with the gentleman of its place on the list.</summary>
	public void SetupGentelman()
	{
		foreach (WorkshopSelectionElement element in Elements)
		{
			element.AsGentelman = true;
			element.Moved(element.Index);
			element.SetIndexAndMove(element.Index);
		}
	}

	public void EnableAllElements(bool enable)
	{
		foreach (WorkshopSelectionElement element in Elements)
		{
			element.Enable(enable);
		}
		WorkshopSelectionFrame.Instance.EnableHandButtons(enable);
	}

	public WorkshopSelectionElement GetSelected()
	{
		return Array.Find(Elements, element => element.Index == 0);
	}

	public WorkshopSelectionElement GetElementByID(string id)
	{
		return Array.Find(Elements, element => element.ID == id);
	}

	public void OnSelectionApproved()
	{
		SelectionApproved = true;
		WorkshopSelectionFrame.Instance.OnApprove();
		GetSelected().OnApprove();
	}

	public void OnShowInfo()
	{
		GetSelected().OnInfo(true);
		SlideInfo(0f, 0f);
	}

	public void OnHideInfo(float delay)
	{
		GetSelected().OnInfo(false);
		SlideInfo(InfoHiddenX, delay);
	}

	void SlideInfo(float x, float delay)
	{
		InfoSliding = true;
		LeanTween.moveX(WorkshopSelectionController.Instance.Info.RectTransform, x, 0.3f).setDelay(delay).setOnComplete(() => InfoSliding = false);
	}

	public bool IsInfoSliding()
	{
		return InfoSliding;
	}

	/// <summary>
	/// Turns the slot at index to the middle: the others move along, and those pushed past an end
	/// come back at the other end showing the next gentlemen of the list.
	/// </summary>
	public void OnSelect(int index)
	{
		int count = OnlyMods ? WorkshopController.Instance.GetOwnedModsCount(WorkshopController.EModType.CHARACTER_SKIN, WorkshopController.Instance.VisibleModsBySource, WorkshopController.EModState.MAX_COUNT) : GameState.Instance.VisibleGentelman.Count;
		Offset = ((Offset + index) % count + count) % count;
		foreach (WorkshopSelectionElement element in Elements)
		{
			int newIndex = element.Index - index;
			if (Math.Abs(newIndex) > MiddleIndex)
			{
				newIndex -= Math.Sign(newIndex) * Elements.Length;
				element.Moved(newIndex);
				element.SetIndex(newIndex);
			}
			else
			{
				element.SetIndexAndMove(newIndex);
			}
		}
		WorkshopSelectionFrame.Instance.OnSelect(index);
	}

	/// <summary>A slot reports the end of its move.</summary>
	public void OnMovementComplete(int index, bool jumpAndShift)
	{
		if (index == 0)
		{
			WorkshopSelectionController.Instance.SetPortrait(GetSelected());
		}
	}
}
