using System;

namespace Utility
{
    /// <summary>
    /// Flags to indicate format of the serialized objects.
    /// </summary>
    public enum SerializedFormat
    {
        /// <summary>
        /// Members take implicit values 0 to 3 in declaration order, so reordering changes them.
        /// </summary>
        Binary,
        String,
        Document,
        XML
    }
}
