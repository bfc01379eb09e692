using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

/// <summary>
/// Client sending messages to the pipe service
/// </summary>
public sealed class PipeClient
{
    /// <summary>
    /// Send a message to the pipe service
    /// </summary>
    public static void SendMessage(string command, string argument)
    {
        // If the channel cannot be created, the failure is already logged and the message is
        // dropped. The caller never sees an exception.
        IPipeService proxy = CreateProxy();
        if (proxy != null)
        {
            try
            {
                // Send failures are logged and swallowed, so the caller cannot tell whether the
                // message arrived.
                proxy.__n63b044c8ed9fdb8a0d52f72d(command, argument);
            }
            catch (Exception ex)
            {
                Utility.Logger.Logger.LogException(ex);
            }
        }
    }

    /// <summary>
    /// Create a channel to the pipe service
    /// </summary>
    private static IPipeService CreateProxy()
    {
        IPipeService proxy = null;
        try
        {
            // The binding's security mode must match the service's binding, or the call fails and
            // is only logged.
            NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            EndpointAddress address = new EndpointAddress(StringTable.rq(-586891166));
            proxy = ChannelFactory<IPipeService>.CreateChannel((Binding)binding, address);
        }
        catch (Exception ex)
        {
            Utility.Logger.Logger.LogException(ex);
        }

        return proxy;
    }
}
