/*
 * Writes a string as UTF-8 to a named pipe on the local machine and returns without waiting for
 * the write to finish. The completion callback ends the write and closes the stream.
 */
using System;
using System.IO.Pipes;
using System.Text;

/// <summary>
/// Sends messages to a named pipe.
/// </summary>
internal sealed class PipeMessageSender
{
    #region Methods

    public void SendPipeMessage(string name, string pipeName, int timeOut)
    {
        NamedPipeClientStream clientStream = null;
        byte[] buffer = null;

        try
        {
            clientStream = new NamedPipeClientStream(".", pipeName, PipeDirection.Out, PipeOptions.Asynchronous);
            // timeOut is in milliseconds. Only a TimeoutException from this block is caught and
            // logged; other failures reach the caller.
            clientStream.Connect(timeOut);

            buffer = Encoding.UTF8.GetBytes(name);
            // The stream is passed to WriteAsync as the async state, and WriteAsync then closes
            // and disposes it.
            clientStream.BeginWrite(buffer, 0, buffer.Length, WriteAsync, clientStream);
        }
        catch (TimeoutException e)
        {
            Utility.Logger.Logger.LogException(e);
        }
    }

    private void WriteAsync(IAsyncResult result)
    {
        try
        {
            var clientStream = result.AsyncState as NamedPipeClientStream;
            clientStream.EndWrite(result);
            clientStream.Flush();
            clientStream.Close();
            clientStream.Dispose();
        }
        catch (Exception e)
        {
            Utility.Logger.Logger.LogException(e);
        }
    }

    #endregion
}
