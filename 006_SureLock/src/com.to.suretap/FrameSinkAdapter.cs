/*
 * Implements the lt callback. It unpacks a native StateSnapshot and the floats that follow it into
 * a SampleBuffer, then hands that buffer to io.drh. All copying finishes before drh runs, so the
 * native memory need not outlive the call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class FrameSinkAdapter : lt
{
    private io _myIOEngine;

    internal FrameSinkAdapter(io myIOEngine)
    {
        _myIOEngine = myIOEngine;
    }

    [MethodImpl(MethodImplOptions.PreserveSig)]
    public int ReceiveFrame(IntPtr param)
    {
        StateSnapshot tl = (StateSnapshot)Marshal.PtrToStructure(param, typeof(StateSnapshot));
        IntPtr offset = Marshal.OffsetOf(typeof(StateSnapshot), "lpTasks");
        // The floats are stored inline, starting at the lpTasks field's offset from param; they
        // are not behind a pointer. With an offset of 16, element 3 is read from param+16+12.
        IntPtr pTasks = (IntPtr) ((long) (IntPtr) param + (long) (IntPtr) offset);
        float[] newBrightnessValues = new float[(int)tl.Sequence];

        // Sequence gives the element count; 0 yields an empty array.
        for(int ctr=0;ctr < tl.Sequence; ctr++)
        {
            newBrightnessValues[ctr] = (float)Marshal.PtrToStructure((IntPtr)((long)pTasks + (long)ctr * sizeof(float)), typeof(float));
        }

        SampleBuffer notificationArgs = new SampleBuffer(tl.Identifier, tl.IsActive, tl.Scale, newBrightnessValues);

        _myIOEngine.drh(notificationArgs);

        // With PreserveSig, 0 goes back to native code as the result, whatever drh did.
        return 0;
    }
}
