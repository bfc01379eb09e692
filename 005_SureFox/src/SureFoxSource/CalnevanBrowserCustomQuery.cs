/*
 * Answers QueryInterface for an aggregated inner object by handing out interfaces implemented by
 * the site's base class. The constructor caches those interfaces from the base type. GetInterface
 * matches an IID against them and returns the site's COM pointer for that interface, and fails the
 * query otherwise. After Dispose drops both references, every query fails.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SureFox.Code
{
    /// <summary>
    /// Represents the custom interface to query the calnevan browser.
    /// </summary>
    public class CalnevanBrowserCustomQuery : ICustomQueryInterface, IDisposable
    {
        private object CalnevanBrowserSite;
        private Type[] interfaces;

        public CalnevanBrowserCustomQuery(object calnevanBrowserSite)
        {
            CalnevanBrowserSite = calnevanBrowserSite;
            // Only the base type's interfaces are used, e.g. WebBrowserSite's interfaces when the
            // site is a CalnevanBrowserSite. A null argument throws here.
            interfaces = CalnevanBrowserSite.GetType().BaseType.GetInterfaces();
        }

        /// <summary>
        /// Gets an interface implemented by the base type of the browser site.
        /// </summary>
        public CustomQueryInterfaceResult GetInterface(ref Guid iid, out IntPtr ppv)
        {
            if (CalnevanBrowserSite != null)
            {
                // A lambda cannot capture a ref parameter, hence the local copy.
                Guid tempIID = iid;
                Type requiredInterface = interfaces.FirstOrDefault(t => t.GUID == tempIID);
                if (requiredInterface != null)
                {
                    // Ignore skips the site's own ICustomQueryInterface, so the lookup does not
                    // loop back into the site's hook.
                    IntPtr defaultIntPtr = Marshal.GetComInterfaceForObject(CalnevanBrowserSite, requiredInterface, CustomQueryInterfaceMode.Ignore);
                    if (defaultIntPtr != IntPtr.Zero)
                    {
                        ppv = defaultIntPtr;
                        return CustomQueryInterfaceResult.Handled;
                    }
                }
            }
            ppv = IntPtr.Zero;
            // Unlike NotHandled, Failed stops the runtime from trying its default lookup, so the
            // caller gets E_NOINTERFACE.
            return CustomQueryInterfaceResult.Failed;
        }

        public void Dispose()
        {
            CalnevanBrowserSite = null;
            interfaces = null;
        }
    }
}
