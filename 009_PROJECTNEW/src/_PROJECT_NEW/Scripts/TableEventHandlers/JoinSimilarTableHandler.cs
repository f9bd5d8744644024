/*
 * Requests game.join_similar_table; a null buy-in sends a null payload, otherwise an object
 * holding only buyInAmount.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class JoinSimilarTableHandler : BaseEventHandler
    {
        public static void JoinSimilarTable(decimal? buyInAmount)
        {
            var joinSimilarTableRequest = buyInAmount == null ? null : new { buyInAmount };
            Send("game.join_similar_table", joinSimilarTableRequest);
        }
    }
}
