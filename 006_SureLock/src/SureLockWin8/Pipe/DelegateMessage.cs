/*
 * Callback signature that hands one reply string to its subscriber.
 */
namespace SureLockWin8.Pipe
{
    public delegate void DelegateMessage(string Reply);
}
