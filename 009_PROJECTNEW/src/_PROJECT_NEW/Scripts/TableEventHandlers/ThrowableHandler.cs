/*
 * Sends game.throw_object with the object id and the source and target seat ids, unvalidated.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class ThrowableHandler : BaseEventHandler
    {
        public static void SendThrowable(int fromSeatId, int toSeatId, int objectId)
        {
            var throwableRequest = new { objectId, fromSeatId, toSeatId };

            Send("game.throw_object", throwableRequest);
        }
    }
}
