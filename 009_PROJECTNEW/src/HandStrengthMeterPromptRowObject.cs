/*
 * Row view holding one hand's title, description, rank label and card images, filled in by
 * HandStrengthMeterPrompt.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HandStrengthMeterPromptRowObject : MonoBehaviour {

	[SerializeField]
	public TMP_Text title;
	[SerializeField]
	public TMP_Text description;
	[SerializeField]
	public Image[] cardImages;
	[SerializeField]
	public TMP_Text rank;

	/// <summary>
	/// Ignores an out-of-range index instead of throwing.
	/// </summary>
	public void SetCardImage(int index, Sprite sprite)
	{
		if (index >= 0 && index < cardImages.Length)
		{
			cardImages[index].sprite = sprite;
		}
	}
}
