using System;
using NETCONLib;

/// <summary>
/// One network connection as Internet Connection Sharing sees it: shares it to the internet or to the home network.
/// </summary>
public sealed class InternetSharingConnection
{
    private readonly INetSharingConfiguration configuration;
    private readonly INetConnectionProps properties;

    public InternetSharingConnection(INetSharingManager sharingManager, INetConnection connection)
    {
        configuration = sharingManager.get_INetSharingConfigurationForINetConnection(connection);
        properties = sharingManager.get_NetConnectionProps(connection);
    }

    public Guid GetGuid()
    {
        return new Guid(properties.Guid);
    }

    public bool MatchesGuid(Guid guid)
    {
        return GetGuid() == guid;
    }

    // ICS can share this connection
    public bool IsConnected()
    {
        return configuration != null;
    }

    public bool IsConnectedState()
    {
        return properties.Status == tagNETCON_STATUS.NCS_CONNECTED;
    }

    public void EnablePublicSharing()
    {
        configuration.EnableSharing(tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PUBLIC);
    }

    public void EnableHomeSharing()
    {
        configuration.EnableSharing(tagSHARINGCONNECTIONTYPE.ICSSHARINGTYPE_PRIVATE);
    }

    public void DisableSharingIfEnabled()
    {
        if (configuration.SharingEnabled)
        {
            configuration.DisableSharing();
        }
    }
}
