/*
 * Exposes the per-channel volume objects of a native channel volume interface, building one
 * ChannelVolume per channel once in the constructor and serving later reads from that array.
 */
using System.Runtime.InteropServices;

public sealed class NativeItemCollection
{
    private IChannelEndpointVolume endpointVolume;
    private ChannelVolume[] channels;

    internal NativeItemCollection(IChannelEndpointVolume endpointVolume)
    {
        this.endpointVolume = endpointVolume;
        int count = GetCount();
        channels = new ChannelVolume[count];
        for (int i = 0; i < count; i++)
        {
            channels[i] = new ChannelVolume(this.endpointVolume, i);
        }
    }

    public int GetCount()
    {
        int count;
        Marshal.ThrowExceptionForHR(endpointVolume.GetChannelCount(out count));
        return count;
    }

    public ChannelVolume this[int index]
    {
        get
        {
            // Reads the array built at construction, so an index outside 0 to count-1 throws
            // IndexOutOfRangeException, while GetCount asks the native interface again on each
            // call.
            return channels[index];
        }
    }
}
