using System;
using System.Runtime.InteropServices;

/// <summary>
/// Buffer of floats read from a folder source
/// </summary>
public sealed class FloatBuffer
{
    private IFolderSource source;

    internal FloatBuffer(IFolderSource source)
    {
        this.source = source;
    }

    /// <summary>
    /// Gets the number of items in the buffer
    /// </summary>
    /// <returns>Item Count</returns>
    public int GetCount()
    {
        int count;
        int hr = source.getItemCount(out count);
        if (hr < 0)
            Marshal.ThrowExceptionForHR(hr);
        return count;
    }

    /// <summary>
    /// Indexer to read an item of the buffer
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public float this[int ii]
    {
        get
        {
            // Every read asks the source for its count and fills a fresh array, so reading n items
            // performs n full transfers.
            int itemCount = GetCount();
            float[] items = new float[itemCount];
            // The array is pinned so native code can write through the raw address without the GC
            // moving it.
            System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(items, System.Runtime.InteropServices.GCHandleType.Pinned);
            IntPtr bufferAddr = gch.AddrOfPinnedObject();
            // A negative HRESULT is turned into the matching .NET exception.
            int hr = source.SetBufferPointer(items.Length, bufferAddr);
            if (hr < 0)
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(hr);
            gch.Free();
            // ii outside 0..count-1 throws IndexOutOfRangeException.
            return items[ii];
        }
    }
}
