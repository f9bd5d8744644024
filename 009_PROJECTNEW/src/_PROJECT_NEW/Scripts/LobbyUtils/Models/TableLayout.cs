/*
 * Four table window layouts; Tile is 0 and the default.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public enum TableLayout
    {
        Tile,
        Cascade,
        Standard,
        FullSize
    }
}
