/*
 * Lowercase game type strings; RING_GAME_TYPE is "cash", not "ring", and ALL_IN_FOLD_GAME_TYPE
 * uses a hyphen.
 */
namespace NorneVel.TableEvents.Constants
{
    public class GameTypesAPI
    {
        public const string RING_GAME_TYPE = "cash";
        public const string ZOOM_GAME_TYPE = "zoom";
        public const string ALL_IN_FOLD_GAME_TYPE = "allin-fold";
        public const string TOURNAMENT_GAME_TYPE = "tournament";
    }
}
