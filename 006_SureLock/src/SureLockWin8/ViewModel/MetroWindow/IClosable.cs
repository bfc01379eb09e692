/*
 * Contract for objects that raise an event to ask to be closed.
 */
using System;

namespace SureLockWin8.ViewModel
{
    interface IClosable
    {
        event EventHandler<EventArgs> RequestClose;
    }
}
