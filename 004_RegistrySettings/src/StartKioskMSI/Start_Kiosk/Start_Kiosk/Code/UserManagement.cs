using Start_Kiosk.Code.Model;
using System;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.Security.Principal;
using Utility.Logger;

namespace Start_Kiosk.Code
{
    /// <summary>
    /// Windows accounts for Start Kiosk: validate an account, check that it is an administrator, create a local account.
    /// </summary>
    public static class UserManagement
    {
        public static IntPtr hToken;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string user, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        public static bool ValidateCredentials(string user, string password, string domain)
        {
            // 2: LOGON32_LOGON_INTERACTIVE, 0: LOGON32_PROVIDER_DEFAULT; an empty domain is the local machine
            return LogonUser(user, string.IsNullOrEmpty(domain) ? "." : domain, password, 2, 0, out hToken);
        }

        public static bool CheckIfUserIsAdmin(IntPtr token)
        {
            // under UAC the administrators group of a logon token is a deny-only group
            var admins = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Value;
            using (var identity = new WindowsIdentity(token))
            {
                return identity.Claims.Any(c => (c.Type == ClaimTypes.GroupSid || c.Type == ClaimTypes.DenyOnlySid) && c.Value == admins);
            }
        }

        public static ResponseModel CreateLocalWindowsAccount(string user, string password, string fullName, string description)
        {
            try
            {
                using (var context = new PrincipalContext(ContextType.Machine))
                using (var account = new UserPrincipal(context, user, password, true))
                {
                    account.DisplayName = fullName;
                    account.Description = description;
                    account.PasswordNeverExpires = true;
                    account.Save();
                }
                return new ResponseModel("The account " + user + " has been created.", true);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return new ResponseModel(ex.Message, false);
            }
        }
    }
}
