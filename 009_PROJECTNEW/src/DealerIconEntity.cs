/*
 * Reads a dealer-icon position from a table indexed first by player count, then by seat number.
 */
using UnityEngine;

public class DealerIconEntity : ScreenEntityComponent {
	public Vector2 GetPosition(int updatedSeatNumber, int playerCount) {
		var dealerIconPosition = SingleEntityPositionsConstants.DealerIconPositions[playerCount][updatedSeatNumber];
		return new Vector2(dealerIconPosition[0], dealerIconPosition[1]);
	}
}
