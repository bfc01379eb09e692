/*
 * Names restart kinds; Soft shares Reboot's value, so both compare equal.
 */
using System;

namespace Utility.Enum
{
    public enum RebootType
    {
        None,
        Reboot,
        Soft = Reboot
    }
}
