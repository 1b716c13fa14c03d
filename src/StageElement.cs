/*
 * Holds scene references for one stage entry: its button, portrait, normal and active frame
 * sprites, and parrot slots and images with gold and disabled sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageElement : MonoBehaviour
{
	public RectTransform ContentRectTransform;

	public RectTransform PortraitContainer;

	public StageButton MyStageButton;

	public Image PortraitImage;

	public Image FrameImage;

	public Sprite NormalFrameSprite;

	public Sprite ActiveFrameSprite;

	public RectTransform[] ParrotsSlots;

	public Image[] ParrotsImages;

	public Sprite GoldParotSprite;

	public Sprite DisabledParotSprite;

	public Image BottomArrowImage;
}
