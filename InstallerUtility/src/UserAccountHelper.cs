/*
 * Reports whether the current Windows identity is in the built-in Administrators role;
 * InstallAction stops with FAILED when it isn't.
 */
using System.Security.Principal;

namespace InstallerUtility
{
    class UserAccountHelper
    {
        public bool IsAdministratorAccount()
        {
            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            WindowsPrincipal wp = new WindowsPrincipal(wi);
            if (wp.IsInRole(WindowsBuiltInRole.Administrator))
            {
                return true;
            }
            return false;
        }
    }
}
