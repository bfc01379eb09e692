using System;

/// <summary>
/// WifiNetworkItem context class
/// This class holds the data of one available wifi network
/// </summary>
public sealed class WifiNetworkItem : ViewModelBase
{
    /// <summary>
    /// private varibale for ssid
    /// </summary>
    private string _SSID;
    
    /// <summary>
    /// private varibale for is locked
    /// </summary>
    private bool _isLocked;

    /// <summary>
    /// private varibale is connected
    /// </summary>
    private bool _isConnected;

    /// <summary>
    /// Constructor WifiNetworkItem
    /// Arguments ssid, isConnected and optional isLocked.
    /// isLocked is false by default.
    /// </summary>
    /// <param name="ssid"></param>
    /// <param name="isConnected"></param>
    /// <param name="isLocked"></param>
    public WifiNetworkItem(string ssid, bool isConnected, bool isLocked = false)
    {
        // Setting isConnected through its property also raises notifications for ButtonContent.
        // SSID and isLocked raise none.
        SSID = ssid;
        this.isConnected = isConnected;
        this.isLocked = isLocked;
    }

    /// <summary>
    /// Property for ssid
    /// </summary>
    public string SSID
    {
        get
        {
            return _SSID;
        }
        set
        {
            // No change notification is raised, so a new SSID after binding does not refresh the
            // view.
            _SSID = value;
        }
    }

    /// <summary>
    /// Boolean property IsLocked
    /// </summary>
    public bool isLocked
    {
        get
        {                
            return _isLocked;
        }
        set
        {
            // ButtonContent reads this value, but changing it raises no notification, so the
            // button text updates only when isConnected is set.
            _isLocked = value;
        }
    }

    /// <summary>
    /// Boolean property isConnected
    /// </summary>
    public bool isConnected
    {
        get
        {
            return _isConnected;
        }
        set
        {
            _isConnected = value;
            OnPropertyChanged("isConnected");
            // ButtonContent is derived from isConnected, so it must be re-raised whenever that
            // value changes.
            OnPropertyChanged("ButtonContent");
        }
    }

    /// <summary>
    /// String property for button content
    /// </summary>
    public string ButtonContent
    {
        get
        {
            //"Locked" takes precedence over "Connected"
            if (isLocked)
            {
                return "Locked";
            }
            else if (isConnected)
            {
                return "Connected";
            }
            return "Connect";
        }
    }

    /// <summary>
    /// String property for status of WIFI connection connection
    /// This is used for displaying the connected status
    /// </summary>
    public string Status
    {
        get
        {
            if (isConnected)
            {
                return "Connected to";
            }
            else
                return null;
        }
    }
}
