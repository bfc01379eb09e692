#region References
using SureLockWin8.Model;
using System; 
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Utility.Common;
using Utility.Logger;
using System.Collections.ObjectModel;
using System.Drawing;
#endregion References 

public sealed class FontSettingsDialogViewModel : ViewModelBase, IViewModel
{
    /// <summary>
    /// constructor for the class
    /// </summary>
    /// <param name="ssModel"></param>
    public FontSettingsDialogViewModel(RootModel ssModel)
    {
        this.rootModel = ssModel;
        Initialize();
        InitializeColorsList();
    }

    /// <summary>
    /// Raised with null EventArgs, on Cancel and after OK stores a valid size.
    /// </summary>
    private event EventHandler<EventArgs> CallBackEvent;

    public void AddApplied(EventHandler<EventArgs> handler)
    {
        CallBackEvent += handler;
    }

    public void RemoveApplied(EventHandler<EventArgs> handler)
    {
        CallBackEvent -= handler;
    }

    /// <summary>
    /// Initializes the class
    /// </summary>
    private void Initialize()
    {
        // The list keeps FontFamily.Families order, and currentFont is an index into this list.
        foreach (FontFamily font in FontFamily.Families)
        {
            fontFamilies.Add(font.Name);
        }
        this.fontSize = Convert.ToInt32(rootModel.ssModel.FontSize);
        // IndexOf gives -1 when the saved family is not in the list; SaveFontSettings then stores
        // the fallback family.
        currentFont = fontFamilies.IndexOf(rootModel.ssModel.FontFamily);            
    }
    /// <summary>
    /// Initialize the colors list
    /// </summary>
    private void InitializeColorsList()
    {
        this.FontColors = AppHelpers.GetColorNames();
        this.currentFontColor = rootModel.ssModel.FontColor;
    }
    #region DataMember
    /// <summary>
    /// Data member - Defines the list of fonts in combobox
    /// </summary> 
    private ObservableCollection<string> fontsList = new ObservableCollection<string>();

    public ObservableCollection<string> fontFamilies 
    {
        get { return fontsList; }
        set
        {
            fontsList = value;
            OnPropertyChanged("fontFamilies");
        }
    }
    /// <summary>
    /// Data memeber - Defines the current font style
    /// </summary>
    private int current;

    public int currentFont
    {
        get { return current; }
        set
        {
            current = value;
            OnPropertyChanged("currentFont");
        }
    }
    /// <summary>
    /// Data member - Defines the list of colors in combobox
    /// </summary>
    private ObservableCollection<string> fontColors = new ObservableCollection<string>();

    public ObservableCollection<string> FontColors
    {
        get { return fontColors; }
        set
        {
            fontColors = value;
            OnPropertyChanged("FontColors");
        }
    }
    /// <summary>
    /// Data member - Defines the current font color
    /// </summary>
    private string currentFontColorString;

    public string currentFontColor 
    {
        get { return currentFontColorString; }
        set
        {
            currentFontColorString = value;
            OnPropertyChanged("currentFontColor");
        }
    }
    
    /// <summary>
    /// Data member - Defines the current font size
    /// </summary>
    private int currentFontSize = 12;

    public int fontSize
    {
        get { return currentFontSize; }
        set
        {
            currentFontSize = value;
            OnPropertyChanged("fontSize");
        }
    }
    #endregion DataMember

    #region WindowCommands
    /// <summary>
    /// Command that is executed on click of ok button
    /// </summary>
    private RelayCommand ok;

    public ICommand OK
    {
        get
        {
            if (ok == null)
            {
                ok = new RelayCommand(o =>
                {
                    OkButton();
                });
            }
            return ok;
        }

    }
    /// <summary>
    /// Command that is executed on click of cancel button
    /// </summary>
    private RelayCommand cancel;
    public ICommand Cancel
    {
        get
        {
            if (cancel == null)
            {
                cancel = new RelayCommand(o => CancelButton());
            }
            return cancel;
        }

    }
    #endregion WindowCommands
    #region Methods

    /// <summary>
    /// Method that sets the model settings on click of ok
    /// </summary>
    private void SaveFontSettings()
    {
        // An index outside the list, such as -1, gives null, which Contains rejects, so the
        // fallback family is stored.
        string fontfamily = currentFont >= 0 && currentFont < fontFamilies.Count ? fontFamilies[currentFont] : null;
        if (fontFamilies.Contains(fontfamily))
        {
            rootModel.ssModel.FontFamily = fontfamily;
        }
        else
        {
            Logger.LogMessage(StringConstants.FallBackMessage);
            rootModel.ssModel.FontFamily = StringConstants.FallBackFontFamily;
        }
    }
    /// <summary>
    /// Method that sets the model settings on click of ok
    /// </summary>
    private void SaveFontSizeSettings()
    {
        try
        {
            // Only sizes 10 to 600 are stored; 9 or 601 shows the error, keeps the old size and
            // raises no callback.
            if (fontSize > 9 && fontSize < 601)
            {
                rootModel.ssModel.FontSize = fontSize;

                if (CallBackEvent != null)
                {
                    this.CallBackEvent(this, null);
                }

            }
            else
            {
                System.Windows.MessageBox.Show(StringConstants.FontErrorMessage, StringConstants.ErrorMessageHeader, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        catch (Exception fontSizeException)
        {
            Logger.LogException(fontSizeException);
            Logger.LogMessage(StringConstants.FallBackMessage);
            // Any exception while storing resets the size to 12, the same value as the field's
            // default.
            rootModel.ssModel.FontSize = 12;
        }
    }

    /// <summary>
    /// Method that sets the model setting based on color selection
    /// </summary>
    private void SaveFontColorSettings()
    {
        try
        {
            rootModel.ssModel.FontColor = currentFontColor;
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Method that saves the font settings on click of OK
    /// </summary>
    private void OkButton()
    {
        // Without a color, nothing is changed or saved; this check runs before any setting is
        // written.
        if (string.IsNullOrWhiteSpace(currentFontColor))
        {
            System.Windows.MessageBox.Show(StringConstants.NoColorSelected, StringConstants.ErrorMessageHeader, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        // Family and color are written before the size is checked, so a rejected size still leaves
        // the new family and color in the model.
        SaveFontSettings();
        SaveFontColorSettings();
        SaveFontSizeSettings();
        // The model is saved to file even when the size was rejected.
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);
        // Passed by ref, so this call can replace the rootModel this view model holds.
        SettingsLoader.PropagateIconSettings(ref rootModel);
    }
    /// <summary>
    /// Method that notifies the host on click of cancel
    /// </summary>
    private void CancelButton()
    {
        // Cancel only notifies the host; no setting in the model is changed.
        if (CallBackEvent != null)
        {
            this.CallBackEvent(this, null);
        }
    }
    #endregion Methods

}
