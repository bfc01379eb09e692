/*
 * Wraps the Windows Internet Connection Sharing manager from NETCONLib so that callers can list
 * network connections and move sharing between them. GetConnections enumerates every connection,
 * wraps each one together with the same manager, and keeps the resulting list in _network.
 * SwapConnections depends on that field: it reads _network after its own GetConnections calls,
 * turns sharing off on each connected entry, and then enables public sharing on one connection and
 * home sharing on the other. If sharing is not installed, it shows an error box and changes
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NETCONLib;

public sealed class NetworkSharing
{
    #region Fields

    protected INetSharingManager sharingManager;

    /// <summary>
    /// Each GetConnections call replaces this list, so it always holds the result of the most
    /// recent enumeration.
    /// </summary>
    private List<InternetSharingConnection> _network;

    #endregion

    #region Constructors and Destructors

    public NetworkSharing()
    {
        sharingManager = (INetSharingManager)new NetSharingManagerClass();
    }

    #endregion

    #region Public Methods

    public bool IsSharingInstalled()
    {
        return sharingManager.SharingInstalled;
    }

    public List<InternetSharingConnection> GetConnections()
    {
        INetConnection connection = null;
        this._network = new List<InternetSharingConnection>();
        foreach (INetConnection conn in sharingManager.EnumEveryConnection)
        {
            connection = conn;
            _network.Add(new InternetSharingConnection(sharingManager, connection));
        }

        return _network;
    }

    /// <summary>Shares the first connection publicly and the second one to the home network.
    /// </summary>
    /// <param name="publicGuidValue">The public guid value.
    /// </param>
    /// <param name="privateGuidValue">The private guid value.
    /// </param>
    public void SwapConnections(Guid publicGuidValue, Guid privateGuidValue)
    {
        if (this.IsSharingInstalled())
        {
            // Both GUIDs are expected to match enumerated connections. FirstOrDefault returns null
            // when there is no match, and the enable calls below would then throw.
            InternetSharingConnection _work =
                this.GetConnections().Where(p => p.MatchesGuid(publicGuidValue)).FirstOrDefault();
            InternetSharingConnection _home =
                this.GetConnections().Where(p => p.MatchesGuid(privateGuidValue)).FirstOrDefault();

            // Clears existing sharing before either connection is enabled. This uses the list
            // built by the second GetConnections call, and only connected entries are touched.
            DisableSharingOnConnected(_network);

            _work.EnablePublicSharing();
            _home.EnableHomeSharing();
            return;
        }

        System.Windows.MessageBox.Show(StringTable.rq(-586887761), StringTable.rq(-586882880),
                                       MessageBoxButton.OK, MessageBoxImage.Error);
    }

    #endregion

    #region Private Methods

    private void DisableSharingOnConnected(List<InternetSharingConnection> connections)
    {
        InternetSharingConnection network = null;

        foreach (var connection in connections)
        {
            network = connection;

            if (network.IsConnected())
            {
                network.DisableSharingIfEnabled();
            }
        }
    }

    #endregion

    /// <summary>
    /// Does the same work as DisableSharingOnConnected, but it enumerates the connections afresh
    /// first.
    /// </summary>
    internal void DisconnectEnabled()
    {
        InternetSharingConnection network = null;

        foreach (var connection in GetConnections())
        {
            network = connection;

            if (network.IsConnected())
            {
                network.DisableSharingIfEnabled();
            }
        }
    }
}
