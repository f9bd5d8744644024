/*
 * Takes a snapshot of the current table's big blind, buy-in limits, server address, room name,
 * table id and loader error code from shared static state when it is constructed.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models.AIC
{
    public class BaseTableConnectionParams : BaseDefaultParams
    {
        public BaseTableConnectionParams()
        {
            big_blind = TableDataManager.GameBigBlind.ToString();
            min_buyin = TableDataManager.MinBuyIn.ToString();
            max_buyin = TableDataManager.MaxBuyIn.ToString();
            // Null server address, room name or table id become empty strings. Values are read
            // once here, so later table changes are not reflected.
            server_address = TableDataManager.ServerAddress ?? "";
            room_name = TableDataManager.RoomName ?? "";
            table_id = TableDataManager.TableId ?? "";
            reason_code = _PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.loaderErrorCode;
        }

        public string big_blind { get; private set; }
        public string min_buyin { get; private set; }
        public string max_buyin { get; private set; }
        public string server_address { get; private set; }
        public string room_name { get; private set; }
        public string table_id { get; private set; }
        public int reason_code { get; private set; }
    }
}
