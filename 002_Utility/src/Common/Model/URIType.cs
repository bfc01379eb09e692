using System.ComponentModel;

namespace Utility.Model
{
    /// <summary>
    /// Defines the url type that are supported.
    /// </summary>
    public enum URLType
    {
        /// <summary>
        /// Each Description holds the scheme prefix text that belongs to that URL type.
        /// </summary>
        [Description(@"http://")]
        HTTP,

        [Description(@"https://")]
        HTTPS,


        [Description(@"file://")]
        FILE
    }
}
