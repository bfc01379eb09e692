/*
 * Sends data to other local processes over named pipes. Pipe calls HandleAnalyticsRequest on a WCF
 * service through a named-pipe channel it builds on every call. PipeClient writes a UTF-8 string
 * to a named pipe asynchronously and closes the stream in the write callback. Errors are logged
 * instead of thrown, except errors other than timeouts in PipeClient.Send.
 */
using System;
using System.IO.Pipes;
using System.Text;
using Utility.Logger;
using System.ServiceModel;

namespace SureLockWin8.Pipe
{
    public class Pipe
    {
        public static void SendAnalyticsRequest(string path,string secretKey)
        {
            IService nixServiceChannel = GetNixServiceChannel();
            if (nixServiceChannel != null)
            {
                try
                {
                    nixServiceChannel.HandleAnalyticsRequest(path,secretKey);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Builds a new channel on every call, with pipe security turned off. Returns null if
        /// creation fails, which SendAnalyticsRequest treats as nothing to send.
        /// </summary>
        private static IService GetNixServiceChannel()
        {
            IService channel = null;
            try
            {
                NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);

                EndpointAddress address = new EndpointAddress("net.pipe://localhost/selriren/nixservice");

                //Get the C# generated proxy
                channel = ChannelFactory<IService>.CreateChannel(
                                        binding,
                                        address
                                        );
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
            return channel;
        }
    }

    class PipeClient
    {
        /// <summary>
        /// Connects to the pipe on the local machine, waiting up to TimeOut milliseconds, then
        /// starts the write and returns before it completes. Only a timeout is caught here.
        /// </summary>
        public void Send(string SendStr,string PipeName,int TimeOut = 1000)
        {            
            try
            {
                NamedPipeClientStream pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.Out, PipeOptions.Asynchronous);
                pipe.Connect(TimeOut);

                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(SendStr);
                pipe.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(AsyncSend), pipe);
            }
            catch (TimeoutException ex)
            {
                Logger.LogException(ex);
            }                        
        }

        /// <summary>
        /// Runs when the write completes. The pipe is passed in as the async state, because Send
        /// keeps no reference to it; here the write is ended and the pipe is flushed and closed.
        /// </summary>
        private void AsyncSend(IAsyncResult iar)
        {            
            try
            {
                NamedPipeClientStream pipe = (NamedPipeClientStream)iar.AsyncState;
                pipe.EndWrite(iar);
                pipe.Flush();
                pipe.Close();
                pipe.Dispose();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

        }
    }
}
