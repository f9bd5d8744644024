namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler
{
    public static class HoleCardFaceCheck
    {
        // Slack for the clip/update to land on the dealt card face.
        public const float GraceSeconds = 0.35f;

        // True when a delayed follow-up scheduled for (scheduledHandId, scheduledDeal)
        // is still for that same hand & deal right now.
        public static bool ShouldVerify(
            string scheduledHandId,
            string currentHandId,
            int scheduledDeal,
            int currentDeal)
        {
            return !string.IsNullOrEmpty(scheduledHandId) &&
                   scheduledHandId == currentHandId &&
                   scheduledDeal == currentDeal;
        }

        // Worst-case delay before the last dealt card has landed back on
        // its face + slack, so a verification tick never flips mid-animation.
        public static float GetVerifyDelaySeconds(
            int cardCount,
            bool animated,
            float nextCardStagger,
            float dealFlightDuration,
            float flipSpeed)
        {
            if (!animated || cardCount <= 0)
            {
                return GraceSeconds;
            }
            // For example 2 cards, 0.1 stagger, 0.3 flight, 0.2 flip: 0.1 + 0.3 + 0.4 + 0.35 =
            // 1.15 s.
            return nextCardStagger * (cardCount - 1) + dealFlightDuration + 2f * flipSpeed + GraceSeconds;
        }
    }
}
