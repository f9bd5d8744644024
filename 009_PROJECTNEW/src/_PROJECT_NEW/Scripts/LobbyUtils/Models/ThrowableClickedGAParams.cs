/*
 * Identifies the throwable used plus a table id passed by the caller, which is held separately
 * from the snapshot's own tableId.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class ThrowableClickedGAParams : BaseExtendedGAParams
    {
        public string throwable_id { get; private set; }
        public string table_id { get; private set; }

        public ThrowableClickedGAParams(string throwableId, string tableId)
        {
            throwable_id = throwableId;
            table_id = tableId;
        }
    }
}
