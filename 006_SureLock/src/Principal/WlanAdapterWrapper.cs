using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native wireless client and the list of entries it exposes.
/// </summary>
public sealed class WlanAdapterWrapper
{
    private NativeWlanClient client;
    private NativeEntryList entryList;

    /// <summary>
    /// Initialises an instance of the WlanAdapterWrapper class.
    /// </summary>
    /// <param name="client">The native wireless client.</param>
    internal WlanAdapterWrapper(NativeWlanClient client)
    {
        this.client = client;
        INativeEntryList nativeEntryList;
        // A failing HRESULT from GetEntries throws here, so a wrapper is never built without an
        // entry list.
        Marshal.ThrowExceptionForHR(this.client.GetEntries(out nativeEntryList));
        entryList = new NativeEntryList(nativeEntryList);
    }

    /// <summary>
    /// Returns the entry list of the adapter.
    /// </summary>
    public NativeEntryList GetAdapterInfo()
    {
        // Returns the list captured in the constructor; no new native query is made.
        return entryList;
    }
}
