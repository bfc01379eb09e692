/*
 * Holds one network adapter's native address record together with a name and an adapter type.
 */
using System;
using SureLockWin8.Common.Win32;
using SureLockWin8.Common;

namespace SureLockWin8.Model
{ 
    public class NetworkAdapterModel
    {
        public IP_ADAPTER_ADDRESSES IpAdapterAddress { get; set; }
        public String Name { get; set; }
        public ADAPTERTYPE Type { get; set; }
    }
}
