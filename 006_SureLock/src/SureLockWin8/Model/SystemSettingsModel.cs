using System.Xml.Serialization;
using SureLockUtility.Common;
using Microsoft.Win32;

namespace SureLockWin8.Model
{
    class SystemSettingsModel
    {
        public SystemSettingsModel()
        {

        }
    }
}
