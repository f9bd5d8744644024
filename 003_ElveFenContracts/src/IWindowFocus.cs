/*
 * Declares two window-ordering calls: one brings the window to focus, the other sends it behind
 * other windows.
 */
namespace ElveFen.Contracts
{
    public interface IWindowFocus
    {
        void Focus();
        void SendToBack();
    }
}
