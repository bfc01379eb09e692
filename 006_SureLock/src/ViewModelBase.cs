/*
 * Shared base for the view models. It keeps a dirty flag for IChangeTracking, raises
 * INotifyPropertyChanged events, and answers license-limit and single-app questions from the
 * rootModel field that derived classes assign. Setters route through SetProperty, which notifies
 * and marks the object changed; AcceptChanges clears the mark. Unlicensed use is capped at two
 * allowed apps and two allowed websites. The single-app check follows an application path through
 * a shortcut or file association to an allowed executable.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Logger;
using Utility.Model;

public abstract class ViewModelBase : IChangeTracking, INotifyPropertyChanged, IDisposable
{
	public bool IsChanged
	{
		get
		{
			// Reads and writes share one lock, so the compare-and-set in the setter is atomic with
			// respect to readers.
			lock (this.syncRoot)
			{
				return this.isChanged;
			}
		}
		protected set
		{
			lock (this.syncRoot)
			{
				// Notifies only on a real transition, so repeated SetProperty calls raise the
				// IsChanged notification once.
				if (!object.Equals(this.isChanged, value))
				{
					this.isChanged = value;
					this.OnPropertyChanged(StringTable.rq(-586874921));
				}
			}
		}
	}

	public bool IsLicensedOrUnmodified(RootModel yourMightyModel)
	{
		Logger.LogMessage(StringTable.rq(-586875090));
		// A freshly constructed model supplies the default screensaver values to compare against.
		RootModel rootModel = new RootModel();
		bool result = false;
		// The license flag is read from this view model's rootModel, while the limits are checked
		// on the argument.
		if (this.rootModel.isLicensed)
		{
			Logger.LogMessage(StringTable.rq(-586875084));
			result = true;
		}
		else
		{
			Logger.LogMessage(StringTable.rq(-586875043));
			// Unlicensed passes only with at most two apps and two websites and the default
			// wallpaper, wall size and password. Three allowed apps, or any changed password,
			// gives false.
			if (yourMightyModel.allowedAppsModel.allowedapps.Count <= 2
				&& yourMightyModel.allowedWebsitesModel.allowedWebsites.Count <= 2
				&& string.Equals(yourMightyModel.ssModel.Wallpaper, rootModel.ssModel.Wallpaper)
				&& yourMightyModel.ssModel.wallSize == rootModel.ssModel.wallSize
				&& string.Equals(yourMightyModel.ssModel.Password, rootModel.ssModel.Password))
			{
				result = true;
			}
		}
		Logger.LogMessage(StringTable.rq(-586875006));
		return result;
	}

	public void RaiseStateChanged(EventHandler<EventArgs> handler)
	{
		if (handler != null)
		{
			handler(this, null);
		}
	}

	internal bool HasActivationCode()
	{
		// Needs a model, a license and export enabled, and then a non-blank code; a null rootModel
		// gives false.
		if (this.rootModel == null || !this.rootModel.isLicensed || !this.rootModel.ExportActivationCode)
		{
			return false;
		}
		return !string.IsNullOrWhiteSpace(this.rootModel.ActivationCode);
	}

	internal int GetAllowedAppCount()
	{
		// Caps the reported count at 2 when unlicensed. Five apps give 2 unlicensed and 5
		// licensed; one app gives 1 either way.
		if (!this.rootModel.isLicensed && this.rootModel.allowedAppsModel.allowedapps.Count >= 2)
		{
			return 2;
		}
		return this.rootModel.allowedAppsModel.allowedapps.Count;
	}

	internal int GetAllowedWebsiteCount()
	{
		if (!this.rootModel.isLicensed && this.rootModel.allowedWebsitesModel.allowedWebsites.Count >= 2)
		{
			return 2;
		}
		return this.rootModel.allowedWebsitesModel.allowedWebsites.Count;
	}

	public bool CanAddApplication
	{
		get
		{
			// Adding stays open while fewer than two exist; from the second one onward it needs a
			// license.
			if (this.rootModel.allowedAppsModel.allowedapps.Count < 2)
			{
				return true;
			}
			return this.rootModel.isLicensed;
		}
	}

	public bool CanAddWebsite
	{
		get
		{
			if (this.rootModel.allowedWebsitesModel.allowedWebsites.Count < 2)
			{
				return true;
			}
			return this.rootModel.isLicensed;
		}
	}

	public bool SingleAppMode
	{
		get
		{
			if (!this.rootModel.singleAppModel.SingleAppMode)
			{
				return false;
			}
			if (!AppHelpers.HasSingleHiddenCategory(this.rootModel))
			{
				return false;
			}
			// The app branch needs a visible app with a display name and an exe that IsSingleApp
			// accepts. When that branch fails, any visible website still makes this true.
			if (this.SingleAppModeApplication != null && AppHelpers.ExtractDisplayName(this.SingleAppModeApplication.ExePath) != null && this.IsSingleApp())
			{
				return true;
			}
			return this.SingleAppModeWebsite != null;
		}
	}

	public WebsiteSettingsModel SingleAppModeWebsite
	{
		get
		{
			return AppHelpers.GetFirstVisibleWebsite(this.rootModel);
		}
	}

	public ApplicationSettingsModel SingleAppModeApplication
	{
		get
		{
			return AppHelpers.GetFirstVisibleApp(this.rootModel);
		}
	}

	public void ShowActivationResult(bool isUSB)
	{
		if (isUSB)
		{
			MessageBox.Show(StringTable.rq(-586881719), StringTable.rq(-586874968), MessageBoxButton.OK, MessageBoxImage.Hand);
			return;
		}
		MessageBox.Show(StringTable.rq(-586881785), StringTable.rq(-586874968), MessageBoxButton.OK, MessageBoxImage.Hand);
	}

	private bool IsSingleApp()
	{
		bool result = false;
		if (this.SingleAppModeApplication != null && !string.IsNullOrWhiteSpace(this.SingleAppModeApplication.ExePath))
		{
			string text = Path.GetExtension(this.SingleAppModeApplication.ExePath);
			// The path must have an extension and exist after trimming; otherwise the result stays
			// false.
			if (!string.IsNullOrWhiteSpace(text) && File.Exists(this.SingleAppModeApplication.ExePath.Trim()))
			{
				// An application path that already carries the first extension string counts at
				// once, with no allowed-list check.
				if (text.Equals(StringTable.rq(-586874931), StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
				string text2 = null;
				// For the second extension string the shortcut target is resolved, and its
				// extension is used for the association lookup. An empty target leaves the
				// original extension.
				if (text.Equals(StringTable.rq(-586874944), StringComparison.InvariantCultureIgnoreCase))
				{
					text2 = AppHelpers.ResolveShortcutTarget(this.SingleAppModeApplication.ExePath);
					if (!string.IsNullOrWhiteSpace(text2))
					{
						text = Path.GetExtension(text2);
					}
				}
				bool filterMacro = AppHelpers.IsFileAssociationMissing(text);
				string text3 = AppHelpers.GetFileAssociation(text);
				string path = null;
				// An associated program ending in the first extension string is preferred;
				// otherwise the resolved shortcut target is used. With neither, the result stays
				// false.
				if (!string.IsNullOrWhiteSpace(text3) && text3.EndsWith(StringTable.rq(-586874931), StringComparison.InvariantCultureIgnoreCase))
				{
					path = text3;
				}
				else if (!string.IsNullOrWhiteSpace(text2))
				{
					path = text2;
				}
				if (!string.IsNullOrWhiteSpace(path))
				{
					result = this.IsSingleAppV2(path, filterMacro);
				}
			}
		}
		return result;
	}

	private bool IsSingleAppV2(string exePath, bool filterMacro)
	{
		string filePath = exePath;
		bool result = false;
		if (!string.IsNullOrWhiteSpace(filePath))
		{
			// True only if some allowed app's path equals filePath, ignoring case, and the
			// association-missing check passed in as filterMacro returned true.
			result = (this.rootModel.allowedAppsModel.allowedapps.Any((ApplicationSettingsModel app) => app.ExePath.Equals(filePath, StringComparison.InvariantCultureIgnoreCase)) && filterMacro);
		}
		return result;
	}

	protected bool SetProperty<T>(string name, ref T field, T value) where T : IComparable<T>
	{
		// A null field always counts as changed; for value types the null test is false, so
		// CompareTo alone decides. Example: field 3 and value 3 give no event and return false.
		// Value 4 sets the field, raises the event, marks IsChanged and returns true.
		if (field == null || field.CompareTo(value) != 0)
		{
			field = value;
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
			this.IsChanged = true;
			return true;
		}
		return false;
	}

	public void AcceptChanges()
	{
		this.IsChanged = false;
	}

	public event PropertyChangedEventHandler PropertyChanged;

	protected void OnPropertyChanged(PropertyChangedEventArgs e)
	{
		PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
		if (propertyChanged != null)
		{
			propertyChanged(this, e);
		}
	}

	protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
	{
		this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
	}

	/// <summary>
	/// Raises one event per name, in array order; a null array throws instead of raising nothing.
	/// </summary>
	protected void OnPropertyChanged(string[] propertyNames)
	{
		if (propertyNames == null)
		{
			throw new ArgumentNullException(StringTable.rq(-586874905));
		}
		foreach (string propertyName in propertyNames)
		{
			this.OnPropertyChanged(propertyName);
		}
	}

	public void Dispose()
	{
		this.DisposeResources();
	}

	/// <summary>
	/// Empty by default; Dispose only calls this, so derived classes override it to release their
	/// resources.
	/// </summary>
	protected virtual void DisposeResources()
	{
	}

	public ICommand LaunchKeyboard
	{
		get
		{
			if (this.launchKeyboardCommand == null)
			{
				this.launchKeyboardCommand = new RelayCommand(delegate(object parameter)
				{
					this.OpenKeyboard();
				});
			}
			return this.launchKeyboardCommand;
		}
	}

	private void OpenKeyboard()
	{
		WindowManager.LaunchTouchKeyboard(this.rootModel);
	}

	/// <summary>
	/// Static, so one value is shared by every view model instance in the process.
	/// </summary>
	public static bool licenseCheckBypassed;

	public static bool trialNoticeShown;

	public static bool purchaseFlowActive;

	/// <summary>
	/// Set by derived classes, as the media editor does in its constructor. HasActivationCode
	/// checks it for null; the limit checks and the IsLicensedOrUnmodified license check
	/// dereference it directly.
	/// </summary>
	internal RootModel rootModel;

	private bool isChanged;

	private readonly object syncRoot = new object();

	private RelayCommand launchKeyboardCommand;

	public delegate void RootModelHandler(RootModel passingmodel);

	public delegate void SettingsChangeHandler(object sender, bool result, string PasswordEntered, RootModel mod = null);

	public delegate void StringHandler(string value);

	public delegate void IntHandler(int msgID);

	public delegate void StringPairHandler(string cmd, string argument);
}
