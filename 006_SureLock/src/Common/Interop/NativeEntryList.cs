/*
 * Wraps a native entry-list interface so callers get indexed item wrappers and a count, turning
 * any failing HRESULT into a .NET exception through Marshal.ThrowExceptionForHR.
 */
using System.Runtime.InteropServices;

public sealed class NativeEntryList
{
    private INativeEntryList entryList;

    internal NativeEntryList(INativeEntryList entryList)
    {
        this.entryList = entryList;
    }

    public NativeItemWrapper this[int index]
    {
        get
        {
            INativeEntry entry;
            Marshal.ThrowExceptionForHR(entryList.GetEntry(index, out entry));
            // Each indexer read fetches the entry again and builds a new wrapper; nothing is
            // cached.
            return new NativeItemWrapper(entry);
        }
    }

    public int GetCount()
    {
        int count;
        Marshal.ThrowExceptionForHR(entryList.GetCount(out count));
        return count;
    }
}
