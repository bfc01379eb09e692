/*
 * Holds one wireless network entry for display: interface name and GUID, SSID, profile name,
 * connection and protection flags, and default authentication and cipher algorithms, all set by
 * the constructor through the properties. ButtonContent and Status derive their text from the
 * connection flag, and hasProfile derives from the profile name. Of the setters, only isConnected
 * raises a property-change notification, so bound views refresh only when that flag changes.
 */
using System;

public sealed class WifiNetwork : ViewModelBase
{
	/// <summary>
	/// Public field set from the interface GUID passed to the constructor; unlike the other values,
	/// it has no property and raises no notification.
	/// </summary>
	public Guid Id;
	bool protectedNetwork;
	string interafceName;
	string ssid;
	string profileName;
	bool connected;
	Dot11.AuthAlgorithm defaultAuthAlgorithm;
	Dot11.CipherAlgorithm defaultCipherAlgorithm;

	#region Constructor

	public WifiNetwork(
		string interfaceName, 
		Guid interfaceID, 
		string ssid, 
		string profileName,
		bool isConnected,
		bool isProtected,
		Dot11.AuthAlgorithm dot11DefaultAuthAlgorithm, 
		Dot11.CipherAlgorithm dot11DefaultCipherAlgorithm
	)
	{
		// Assigning through isConnected below raises a property-change notification while the
		// object is still being constructed, before any outside listener could have subscribed.
		this.InterfaceName = interfaceName;
		this.Id = interfaceID;
		this.SSID = ssid;
		this.ProfileName = profileName;
		this.isConnected = isConnected;
		this.isProtected = isProtected;
		this.dot11DefaultAuthAlgorithm = dot11DefaultAuthAlgorithm;
		this.dot11DefaultCipherAlgorithm = dot11DefaultCipherAlgorithm;
	}

	#endregion

	#region Public Property

	public string ButtonContent
	{
		get
		{
			// Picks one of two string table entries by connection state; this getter raises no
			// notification of its own, so a view depends on the one raised by the isConnected
			// setter.
			if (this.isConnected)
			{
				return StringTable.GetString(-586890400);
			}
			return StringTable.GetString(-586890383);
		}
	}

	public string Status
	{
		get
		{
			if (this.isConnected)
			{
				return StringTable.GetString(-586890365);
			}
			// Returns null rather than empty text when not connected.
			return null;
		}
	}

	public bool isProtected
	{
		get
		{
			return this.protectedNetwork;
		}
		set
		{
			this.protectedNetwork = value;
		}
	}

	public bool hasProfile
	{
		get
		{
			if (this.ProfileName != null)
			{
				// Whitespace-only names count as no profile: a name of two spaces trims to length
				// 0 and gives false.
				return this.ProfileName.Trim().Length != 0;
			}
			return false;
		}
	}

	public string InterfaceName
	{
		get
		{
			return this.interafceName;
		}
		set
		{
			this.interafceName = value;
		}
	}

	public string SSID
	{
		get
		{
			return this.ssid;
		}
		set
		{
			this.ssid = value;
		}
	}

	public string ProfileName
	{
		get
		{
			return this.profileName;
		}
		set
		{
			this.profileName = value;
		}
	}

	public bool isConnected
	{
		get
		{
			return this.connected;
		}
		set
		{
			this.connected = value;
			// Raised on every assignment, even when the value is unchanged.
			base.OnPropertyChanged(StringTable.GetString(-586890420));
		}
	}

	public Dot11.AuthAlgorithm dot11DefaultAuthAlgorithm
	{
		get
		{
			return this.defaultAuthAlgorithm;
		}
		set
		{
			this.defaultAuthAlgorithm = value;
		}
	}

	public Dot11.CipherAlgorithm dot11DefaultCipherAlgorithm
	{
		get
		{
			return this.defaultCipherAlgorithm;
		}
		set
		{
			this.defaultCipherAlgorithm = value;
		}
	}

	#endregion
}
