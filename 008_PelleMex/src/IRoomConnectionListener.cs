/*
 * Receives the success or failure event of a room join.
 */
namespace PelleMex
{
    public interface IRoomConnectionListener<in T>
    {
        void OnRoomJoinSuccess(T evt);

        void OnRoomJoinFailed(T evt);
    }
}
