/*
 * Empty internal model holding no settings yet.
 */
using System.Xml.Serialization;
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
