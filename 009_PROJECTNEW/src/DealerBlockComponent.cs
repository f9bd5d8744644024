/*
 * Places and hides the dealer icon through the DealerIconEntity found on the same GameObject in
 * Awake; UpdatePosition looks up the seat's position for the player count and passes it to Show.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

public class DealerBlockComponent : MonoBehaviour {
	private DealerIconEntity dealerIconEntity;
	
	private void Awake() {
		dealerIconEntity = GetComponent<DealerIconEntity>();
	}

	public RectTransform UpdatePosition(int updatedSeatNumber, int playerCount, RectTransform rectTransform) {
		var position = dealerIconEntity.GetPosition(updatedSeatNumber, playerCount);
		return dealerIconEntity.Show(
			position,
			rectTransform,
			true
		);
	}

	public void HideDealerIcon() {
		dealerIconEntity.Hide(true);
	}

	public void UnparentDealerIcon() {
		dealerIconEntity.UnparentEntity();
	}
}
