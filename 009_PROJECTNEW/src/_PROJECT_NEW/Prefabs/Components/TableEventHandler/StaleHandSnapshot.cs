namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler
{
    public static class StaleHandSnapshot
    {
        public static bool IsTableShowingStaleHand(
            string currentHandId,
            string lastResetHandId,
            string snapshotHandId)
        {
            // Ids that cannot be parsed never count as stale, so the snapshot is applied.
            if (!TryParseHandId(currentHandId, out var currentNumber) ||
                !TryParseHandId(snapshotHandId, out var snapshotNumber))
                return false;

            // Snapshot is at or behind the hand on the table — apply it normally.
            if (snapshotNumber <= currentNumber) return false;

            // Snapshot belongs to a later hand than the one on the table. Safe to
            // apply only while the table is still showing exactly the hand that
            // reset moved past; anything else is now a newer, unseen hand.
            return !(TryParseHandId(lastResetHandId, out var resetNumber) &&
                     resetNumber == currentNumber);
        }

        private static bool TryParseHandId(string handId, out long value)
        {
            // Only positive numeric ids are valid; zero, negative or non-numeric ids are rejected.
            return long.TryParse(handId, out value) && value > 0;
        }
    }
}
