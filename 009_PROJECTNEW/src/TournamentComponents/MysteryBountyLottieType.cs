/*
 * Four Lottie animation kinds for mystery bounty events; Elimination is 0 and the default.
 */
namespace TournamentComponents {
    public enum MysteryBountyLottieType
    {
        Elimination,
        ITM_MysteryBounty,
        Reveal_Normal,
        Reveal_Gold
    }
}
