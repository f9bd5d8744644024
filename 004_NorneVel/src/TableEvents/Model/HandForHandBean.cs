/*
 * Carries hand-for-hand state for a table: a notification text, an int tableId, pause and
 * already-paused flags, a list of paused tables as strings, and reschedule and bubble flags.
 */
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class HandForHandBean : BaseBean
    {
        public string notification { get; set; }
        public int tableId { get; set; }
        public bool toPauseTable { get; set; }

        public bool handForHandStatus { get; set; }

        public bool isHandForHandFinalTable { get; set; }
        public bool isTableAlreadyPaused { get; set; }

        public List<string> pausedTables { get; set; }
        public bool reschedule { get; set; }
        public bool multiDayQualifierBubble { get; set; }

    }
}
