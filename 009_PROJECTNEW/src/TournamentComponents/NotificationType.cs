/*
 * Tournament notification kinds; None is 0, so an unset value means no notification.
 */
using UnityEngine;

namespace TournamentComponents
{
	public enum NotificationType
	{
		None,
		InTheMoney,
		PayJump,
		ChipLeaderUpdate,
		StarPlayerRegistration,
		RankUp,
		RankDown,
		ITMPlaces,
		SpecialBountyAlert,
	}
}
