using System;

namespace Utility.Model
{
    /// <summary>
    /// SureLockInfo Model.
    /// </summary>
    public class SureLockInfoModel
    {
        /// <summary>
        /// String Instance holding of Expired Build Date.
        /// </summary>
        private string expiredBuildDate;

        /// <summary>
        /// Another Instance holding of IsGracePeriod.
        /// </summary>
        private bool isGracePeriod;

        /// <summary>
        /// Gets or sets the value of ExpiredBuildDate.
        /// </summary>
        public string ExpiredBuildDate
        {
            // Kept as unparsed text with no format check, so callers that parse it must handle
            // null, empty or malformed values.
            get { return expiredBuildDate; }
            set { expiredBuildDate = value; }
        }

        /// <summary>
        /// Gets or sets the value of IsGracePeriod.
        /// </summary>
        public bool IsGracePeriod
        {
            get { return isGracePeriod; }
            set { isGracePeriod = value; }
        }
    }
}
