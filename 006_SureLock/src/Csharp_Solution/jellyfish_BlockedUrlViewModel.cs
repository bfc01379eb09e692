/*
 * Backs a dialog for adding or editing one blocked URL entry. The constructor fills a private
 * BlockedUrlSettingsModel, and the URL, DisplayName, URLType, Position and IsIdleTimeoutWebsite
 * properties read and write that model directly. The Add, Cancel and FileProtocolSelected commands
 * lead to AddUrl, CancelDialog and BrowseFile. A successful Add and every Cancel end in
 * RaiseChanged, which notifies the subscribers registered through AddChangeHandler; those
 * subscribers can then read IsValid and GetModel to learn the outcome.
 */
using Microsoft.Win32;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using SureLockWin8.Model;
using Utility.Common;
using Utility.Model;

#nullable disable

public sealed class BlockedUrlViewModel : ViewModelBase, IViewModel
{
  /// <summary>
  /// Multicast delegate of change subscribers, updated lock-free by AddChangeHandler and
  /// RemoveChangeHandler and invoked by RaiseChanged.
  /// </summary>
  private EventHandler<EventArgs> changed;
  private BlockedUrlSettingsModel model;
  private bool isValid;
  private string buttonText;
  /// <summary>
  /// Raw type code as last set; it may hold a value outside Utility.Model.URLType, and the model
  /// does not receive such a value.
  /// </summary>
  private int urlType;
  private RelayCommand fileProtocolSelectedCommand;
  private RelayCommand addCommand;
  private RelayCommand cancelCommand;

  public BlockedUrlViewModel(RootModel rootModel, BlockedUrlSettingsModel settings = null)
  {
    this.rootModel = rootModel;
    // The model is always new, so dialog edits go to this object and not to the settings passed
    // in; the values are copied in below through the property setters, which also raise change
    // notifications.
    this.model = new BlockedUrlSettingsModel();
    // A null settings means a new entry and selects the first button caption; otherwise the second
    // caption is used and the fields are loaded.
    if (settings == null)
    {
      this.ButtonText = StringTable.Get(-586899381);
    }
    else
    {
      this.ButtonText = StringTable.Get(-586899391);
      this.URL = settings.URL;
      this.DisplayName = settings.Name;
      // The type goes to int and back through the URLType setter, which stores it in the model
      // only if it is a defined enum value.
      this.URLType = (int) settings.Type;
      this.Position = settings.Position;
      this.IsIdleTimeoutWebsite = settings.IsIdleTimeoutWebsite;
    }
  }

  public void AddChangeHandler(EventHandler<EventArgs> handler)
  {
    // Compare-and-swap loop: the combined delegate is built from a snapshot and published only if
    // the field still holds that snapshot; if another thread changed the field meanwhile, the loop
    // retries with the value returned, so no concurrent add is lost.
    EventHandler<EventArgs> eventHandler1 = this.changed;
    EventHandler<EventArgs> eventHandler2;
    do
    {
      eventHandler2 = eventHandler1;
      EventHandler<EventArgs> eventHandler3 = (EventHandler<EventArgs>) Delegate.Combine((Delegate) eventHandler2, (Delegate) handler);
      eventHandler1 = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.changed, eventHandler3, eventHandler2);
    }
    while ((object) eventHandler1 != (object) eventHandler2);
  }

  public void RemoveChangeHandler(EventHandler<EventArgs> handler)
  {
    // Uses the same retry loop as AddChangeHandler, but with Delegate.Remove; removing a handler
    // that is not registered leaves the list unchanged.
    EventHandler<EventArgs> eventHandler1 = this.changed;
    EventHandler<EventArgs> eventHandler2;
    do
    {
      eventHandler2 = eventHandler1;
      EventHandler<EventArgs> eventHandler3 = (EventHandler<EventArgs>) Delegate.Remove((Delegate) eventHandler2, (Delegate) handler);
      eventHandler1 = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.changed, eventHandler3, eventHandler2);
    }
    while ((object) eventHandler1 != (object) eventHandler2);
  }

  public BlockedUrlSettingsModel GetModel() => this.model;
  
  public bool IsValid
  {
    get => this.isValid;
    // Set to true only in AddUrl before RaiseChanged; CancelDialog raises the same event without
    // touching it.
    set => this.isValid = value;
  }

  public string ButtonText
  {
    get
    {
      return this.buttonText;
    }
    set
    {
      this.buttonText = value;
      this.OnPropertyChanged(StringTable.Get(-586899372));
    }
  }

  /// <summary>
  /// Unlike URL and DisplayName, this property and IsIdleTimeoutWebsite write the model without
  /// raising a property-change notification.
  /// </summary>
  public int Position
  {
    get
    {
      return this.model.Position;
    }
    set
    {
      this.model.Position = value;
    }
  }

  public int URLType
  {
    get => this.urlType;
    set
    {
      this.urlType = value;
      // An undefined code still updates the backing field and raises the notification, but the
      // model keeps its previous Type.
      if (Enum.IsDefined(typeof (Utility.Model.URLType), (object) this.urlType))
      {
        BlockedUrlSettingsModel settings = this.model;
        if (settings != null)
        {
          settings.Type = (Utility.Model.URLType) this.urlType;
        }
      }
      this.OnPropertyChanged(StringTable.Get(-586899355));
    }
  }

  public string URL
  {
    get
    {
      return this.model.URL;
    }
    set
    {
      this.model.URL = value;
      this.OnPropertyChanged(StringTable.Get(-586899337));
    }
  }

  public bool IsIdleTimeoutWebsite
  {
    get
    {
      return this.model.IsIdleTimeoutWebsite;
    }
    set
    {
      this.model.IsIdleTimeoutWebsite = value;
    }
  }

  public string DisplayName
  {
    get
    {
      return this.model.Name;
    }
    set
    {
      this.model.Name = value;
      this.OnPropertyChanged(StringTable.Get(-586899315));
    }
  }

  public ICommand FileProtocolSelected
  {
    get
    {
      if (this.fileProtocolSelectedCommand == null)
        this.fileProtocolSelectedCommand = new RelayCommand(new Action<object>(this.OnFileProtocolSelected));
      return (ICommand) this.fileProtocolSelectedCommand;
    }
  }

  private void BrowseFile()
  {
    try
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.Filter = StringTable.Get(-586883848);
      openFileDialog.InitialDirectory = StringTable.Get(-586898687);
      // With link dereferencing off, choosing a shortcut returns the path of the shortcut itself
      // rather than its target.
      openFileDialog.DereferenceLinks = false;
      bool? nullable = openFileDialog.ShowDialog();
      // A false or null result (dialog cancelled or closed) leaves every field unchanged.
      if (nullable != true)
        return;
      this.URL = openFileDialog.FileName;
      // SafeFileName is the file name without its directory, and it is used as the display name.
      this.DisplayName = openFileDialog.SafeFileName;
      // Type code 2 is set through the URLType setter, so the model receives it too.
      this.URLType = 2;
    }
    catch (Exception ex)
    {
      Utility.Logger.Logger.LogException(ex);
    }
  }

  public ICommand Add
  {
    get
    {
      if (this.addCommand == null)
        this.addCommand = new RelayCommand(new Action<object>(this.OnAdd));
      return (ICommand) this.addCommand;
    }
  }

  private void AddUrl()
  {
    try
    {
      // A URL that is blank, whitespace-only, or equal to the table string below (ignoring case)
      // shows an error and returns without setting IsValid or raising the change event.
      if (string.IsNullOrWhiteSpace(URL))
      {
        MessageBox.Show(StringTable.Get(-586899301), StringTable.Get(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      else if (URL.Equals(StringTable.Get(-586899295), StringComparison.InvariantCultureIgnoreCase))
      {
        MessageBox.Show(StringTable.Get(-586899276), StringTable.Get(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      else
      {
        // With no display name, one is derived from the dot-separated pieces: the second piece if
        // the URL starts with the table string, otherwise the first. For example, 'intranet.local'
        // without that prefix gives 'intranet'.
        if (string.IsNullOrWhiteSpace(DisplayName))
        {
          string[] strArray = URL.Split('.');
          if (strArray.Length != 0)
          {
            if (URL.StartsWith(StringTable.Get(-586899295), StringComparison.InvariantCultureIgnoreCase) && strArray.Length >= 2)
              this.DisplayName = strArray[1];
            else
              this.DisplayName = strArray[0];
          }
        }
        IsValid = true;
        this.RaiseChanged();
      }
    }
    catch (Exception ex)
    {
      Utility.Logger.Logger.LogException(ex);
      // Any exception during validation is logged and reported, and the change event is not
      // raised.
      MessageBox.Show(StringTable.Get(-586883935), StringTable.Get(-586882880), MessageBoxButton.OK, MessageBoxImage.Hand);
    }
  }

  public ICommand Cancel
  {
    get
    {
      if (this.cancelCommand == null)
        this.cancelCommand = new RelayCommand((Action<object>) (parameter => this.CancelDialog()));
      return (ICommand) this.cancelCommand;
    }
  }

  private void CancelDialog() => this.RaiseChanged();

  public void RaiseChanged()
  {
    // The local copy ensures that a handler removed on another thread between the null check and
    // the call cannot cause a null invocation.
    EventHandler<EventArgs> eventHandler = this.changed;
    if (eventHandler == null)
      return;
    // Subscribers receive null as event args; the touch keyboard is hidden only when at least one
    // subscriber exists.
    eventHandler.Invoke((object) this, (EventArgs) null);
    WindowManager.HideTouchKeyboard();
  }

  private void OnFileProtocolSelected(object parameter) => this.BrowseFile();

  private void OnAdd(object parameter) => this.AddUrl();
}
