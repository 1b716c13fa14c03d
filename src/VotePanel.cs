/*
 * Side panel for audience voting between two players. Each vote adds a row that fades in on the
 * left or right scroll list, moves two fist images by the net vote count and shakes a hat image.
 * Awake parks the panel below the screen and turns it off when Twitch is disabled; Show and Hide
 * slide it in and out with LeanTween. Votes, the per-side counters and Entries are shared by the
 * add methods and reset together by Clear.
 */
using System.Collections.Generic;
using System.Globalization;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class VotePanel : MonoBehaviour
{
	/// <summary>
	/// Awake overwrites this, keeping the panel's x and setting y to -600; Show and Hide use it as
	/// the off-screen position.
	/// </summary>
	private static Vector2 HiddenPosition = new Vector2(0f, -300f);

	public static Color VoteLeftColor = HexToColor("00C914");

	public static Color VoteRightColor = HexToColor("009DFF");

	public static Color NotificationColor = HexToColor("F0A521");

	public static VotePanel Instance;

	public AnimationCurve ShakeCurve;

	public List<VotePanelEntry> Entries = new List<VotePanelEntry>();

	public ScrollRect LeftScrollRect;

	public ScrollRect RightScrollRect;

	public GameObject VotePanelEntryLeftPrefab;

	public GameObject VotePanelEntryRightPrefab;

	public RectTransform FistLeft;

	public RectTransform FistRight;

	public Image PortraitLeft;

	public Image PortraitRight;

	public Text TextLeft;

	public Text TextRight;

	public RectTransform TwitchHat;

	private bool PerfomingHatAnimation;

	/// <summary>
	/// Width change per net vote, in sizeDelta units.
	/// </summary>
	private float MoveFistStep = 10f;

	private Vector2 FistDefaultSize;

	private Vector2 FistLeftSize;

	private Vector2 FistRightSize;

	/// <summary>
	/// Net count: +1 for each left vote, -1 for each right vote.
	/// </summary>
	private int Votes;

	private int VotesLeft;

	private int VotesRight;

	private RectTransform Rect;

	/// <summary>
	/// Id of the running fist tween, so a new vote cancels it before starting another; -1 before
	/// the first vote.
	/// </summary>
	private int LeanTweenId = -1;

	public static Color HexToColor(string hex)
	{
		// Reads three two-digit hex pairs with no '#' prefix; for example "FF8000" gives r 255, g
		// 128, b 0. A string shorter than six characters throws. Alpha comes out 0; AddEntry sets
		// alpha to 0 and fades it in.
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, 0);
	}

	private void Awake()
	{
		Instance = this;
		// The prefabs sit in the scene as templates and are hidden, so only their clones show.
		if (VotePanelEntryLeftPrefab)
		{
			VotePanelEntryLeftPrefab.SetActive(false);
		}
		if (VotePanelEntryRightPrefab)
		{
			VotePanelEntryRightPrefab.SetActive(false);
		}
		Rect = GetComponent<RectTransform>();
		Rect.anchorMin = new Vector2(0f, 0f);
		Rect.anchorMax = new Vector2(1f, 1f);
		HiddenPosition = Rect.anchoredPosition;
		HiddenPosition.y = -600f;
		Rect.anchoredPosition = HiddenPosition;
		// Both fists take their targets from the left fist's starting size; the right fist's own
		// size is only its first target.
		FistDefaultSize = (FistLeftSize = FistLeft.sizeDelta);
		FistRightSize = FistRight.sizeDelta;
		Votes = 0;
		VotesLeft = 0;
		VotesRight = 0;
		if (!GameSettings.Instance.TwitchEnabled)
		{
			base.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		PortraitLeft.sprite = OSAnimationManager.Instance.GetPortrait(GentelmenListManager.GetGentelmanDesc(GameSettings.Instance.GetGentelmanOneId(builtIn: false), false));
		PortraitLeft.SetNativeSize();
		PortraitRight.sprite = OSAnimationManager.Instance.GetPortrait(GentelmenListManager.GetGentelmanDesc(GameSettings.Instance.GetGentelmanTwoId(builtIn: false), false));
		PortraitRight.SetNativeSize();
	}

	private void MoveFists()
	{
		// The fists move in opposite directions: with Votes 3 and step 10, the left target is the
		// default width plus 30 and the right target is the default minus 30.
		FistLeftSize.x = FistDefaultSize.x + Votes * MoveFistStep;
		FistRightSize.x = FistDefaultSize.x - Votes * MoveFistStep;
		// At 30 or more net votes either way no tween starts, so the fists keep their last drawn
		// size while the targets keep changing.
		if (Votes < 30 && Votes > -30)
		{
			LeanTween.cancel(LeanTweenId);
			LeanTweenId = LeanTween.value(base.gameObject, OnUpdateFists, 0f, 1f, 0.1f).uniqueId;
		}
	}

	private void OnUpdateFists(float factor)
	{
		Vector2 sizeDelta = FistLeft.sizeDelta;
		// Each frame closes a fraction of the remaining gap equal to factor; factor ends at 1, so
		// the width lands exactly on the target.
		sizeDelta.x += (FistLeftSize.x - sizeDelta.x) * factor;
		FistLeft.sizeDelta = sizeDelta;
		sizeDelta = FistRight.sizeDelta;
		sizeDelta.x += (FistRightSize.x - sizeDelta.x) * factor;
		FistRight.sizeDelta = sizeDelta;
	}

	private void PerformHatAnimation()
	{
		// The flag drops further calls until the chain ends, so votes that arrive mid-shake don't
		// restart it.
		if (!PerfomingHatAnimation)
		{
			PerfomingHatAnimation = true;
			// Lifts 10 units, swings to 40 degrees along ShakeCurve, then drops back; each step
			// starts when the previous one completes.
			LeanTween.moveY(TwitchHat, 10f, 0.05f).setOnComplete((System.Action)delegate
			{
				LeanTween.rotateZ(TwitchHat.gameObject, 40f, 0.25f).setDelay(0.05f).setEase(ShakeCurve)
					.setOnComplete((System.Action)delegate
					{
						LeanTween.moveY(TwitchHat, 0f, 0.05f).setOnComplete((System.Action)delegate
						{
							PerfomingHatAnimation = false;
						});
					});
			});
		}
	}

	public void AddEntryLeft(string nick, int score)
	{
		VotesLeft++;
		// The row number is this side's own running count, so each column starts at 1.
		AddEntry(VotesLeft.ToString(), nick, score.ToString(), VoteLeftColor, left: true);
		Votes++;
		MoveFists();
		PerformHatAnimation();
	}

	public void AddEntryRight(string nick, int score)
	{
		VotesRight++;
		AddEntry(VotesRight.ToString(), nick, score.ToString(), VoteRightColor, left: false);
		Votes--;
		MoveFists();
		PerformHatAnimation();
	}

	private void AddEntry(string nr, string nick, string score, Color color, bool left)
	{
		if (VotePanelEntryLeftPrefab)
		{
			// The clone goes under the template's parent and copies its position, rotation and
			// local scale, so it appears where the template sits in the list.
			GameObject prefab = (left ? VotePanelEntryLeftPrefab : VotePanelEntryRightPrefab);
			GameObject entryObject = Object.Instantiate(prefab);
			entryObject.SetActive(true);
			entryObject.transform.SetParent(prefab.transform.parent);
			entryObject.transform.position = prefab.transform.position;
			entryObject.transform.rotation = prefab.transform.rotation;
			entryObject.transform.localScale = prefab.transform.localScale;
			VotePanelEntry entry = entryObject.GetComponent<VotePanelEntry>();
			entry.NrText.text = nr;
			entry.NickText.text = nick;
			// Text starts transparent and fades to full over 0.25 s.
			color.a = 0f;
			entry.NrText.color = color;
			entry.NickText.color = color;
			LeanTween.alphaText(entry.NrText.rectTransform, 1f, 0.25f);
			LeanTween.alphaText(entry.NickText.rectTransform, 1f, 0.25f);
			Entries.Add(entry);
			if (left)
			{
				// The upward fling grows with the entries on both sides: with 4 entries the
				// velocity is 900 + 4 × 50 = 1100.
				LeftScrollRect.velocity = new Vector2(0f, 900 + Entries.Count * 50);
			}
			if (!left)
			{
				RightScrollRect.velocity = new Vector2(0f, 900 + Entries.Count * 50);
			}
		}
	}

	public void AddNotification(string msg)
	{
		// Shows the same message in both columns without changing vote counts or fists.
		AddEntry("--", msg, "--", NotificationColor, left: true);
		AddEntry("--", msg, "--", NotificationColor, left: false);
	}

	public void Clear()
	{
		for (int i = 0; i < Entries.Count; i++)
		{
			// Skips entries whose objects were already destroyed.
			if (Entries[i] != null)
			{
				Object.Destroy(Entries[i].gameObject);
			}
		}
		Entries.Clear();
		// Fists snap back to the default size without a tween.
		FistLeft.sizeDelta = FistDefaultSize;
		FistRight.sizeDelta = FistDefaultSize;
		Votes = 0;
		VotesLeft = 0;
		VotesRight = 0;
	}

	private void Update()
	{
	}

	public void Show()
	{
		// Starting from the hidden position makes every Show slide up the full distance.
		Rect.anchoredPosition = HiddenPosition;
		// Player 0's sentence goes on the left and player 1's on the right, matching the two
		// portraits.
		TextLeft.text = GameBaseController.Instance.Players[0].SentenceUI.GetText();
		TextRight.text = GameBaseController.Instance.Players[1].SentenceUI.GetText();
		base.gameObject.SetActive(true);
		LeanTween.moveY(Rect, 0f, 0.5f);
	}

	public void Hide()
	{
		// The panel is deactivated only after the 0.5 s slide finishes.
		LeanTween.moveY(Rect, HiddenPosition.y, 0.5f).setOnComplete((System.Action)delegate
		{
			base.gameObject.SetActive(false);
		});
	}
}
