using System.Linq;

namespace Utility.License
{
    /// <summary>
    /// Contains information about the renew info from the server
    /// </summary>
    public class RenewInfo
    {
        /// <summary>
        /// Public fields rather than properties, holding the renew result reported by the server.
        /// </summary>
        public bool isVerified;

        public bool isValidKey;

        public int errorCode;

        public ShortDate expiryDate;
    }
}
