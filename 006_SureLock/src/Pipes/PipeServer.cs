using System;
using System.IO.Pipes;
using System.Text;

/// <summary>
/// Named pipe server receiving messages
/// </summary>
internal sealed class PipeServer
{
    /// <summary>
    /// Message received event handlers
    /// </summary>
    private SureLockWin8.Pipe.DelegateMessage messageReceived;

    /// <summary>
    /// Name of the pipe
    /// </summary>
    private string pipeName;

    /// <summary>
    /// Adds a message received event handler
    /// </summary>
    public void AddMessageReceived(SureLockWin8.Pipe.DelegateMessage handler)
    {
        this.messageReceived += handler;
    }

    /// <summary>
    /// Removes a message received event handler
    /// </summary>
    public void RemoveMessageReceived(SureLockWin8.Pipe.DelegateMessage handler)
    {
        this.messageReceived -= handler;
    }

    /// <summary>
    /// Start waiting for a client on the given pipe
    /// </summary>
    public void StartListening(string pipeName)
    {
        try
        {
            this.pipeName = pipeName;
            // One server instance at a time, receive-only and asynchronous, so the caller is not
            // blocked while waiting. A second instance on the same name fails while this one is
            // open.
            NamedPipeServerStream server = new NamedPipeServerStream(pipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            server.BeginWaitForConnection(new AsyncCallback(this.OnClientConnected), server);
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);
        }
    }

    /// <summary>
    /// Read the message of a connected client and wait for the next one
    /// </summary>
    private void OnClientConnected(IAsyncResult result)
    {
        // This callback runs on a thread-pool thread. messageReceived handlers run there too and
        // must marshal any UI work themselves.
        NamedPipeServerStream server = (NamedPipeServerStream)result.AsyncState;
        try
        {
            server.EndWaitForConnection(result);

            // A single read of at most 255 bytes makes one message. Longer input is cut off, and a
            // multi-byte UTF-8 character split at the cut decodes as a replacement character.
            byte[] buffer = new byte[255];
            int bytesRead = server.Read(buffer, 0, 255);
            string message = Encoding.UTF8.GetString(buffer, 0, bytesRead);

            this.messageReceived(message);
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);
        }
        finally
        {
            // The stream must be closed before the next instance is created because only one
            // instance is allowed. Running this in finally resumes listening after read or handler
            // errors too.
            server.Close();
            this.StartListening(this.pipeName);
        }
    }
}
