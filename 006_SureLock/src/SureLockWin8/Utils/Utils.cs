using System.Collections.Generic;
using Microsoft.Win32;

namespace SureLockWin8.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Names of the mouse pointer schemes of this user and of the system (the Mouse control panel's list).
        /// </summary>
        public static List<string> GetAvailableMouseSchemes()
        {
            List<string> schemes = new List<string>();
            using (RegistryKey user = Registry.CurrentUser.OpenSubKey(@"Control Panel\Cursors\Schemes"))
            using (RegistryKey system = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Control Panel\Cursors\Schemes"))
            {
                foreach (RegistryKey key in new[] { user, system })
                {
                    if (key == null)
                    {
                        continue;
                    }
                    foreach (string name in key.GetValueNames())
                    {
                        if (!schemes.Contains(name))
                        {
                            schemes.Add(name);
                        }
                    }
                }
            }
            return schemes;
        }
    }
}
