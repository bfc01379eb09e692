/*
 * Backs a dialog for choosing the auto-import file, starting from rootModel.AutoImportFileName.
 * Browse fills Filename from an open-file dialog. OK accepts the name only if it is an HTTP import
 * or an existing file, then writes it back to rootModel. A successful OK and Cancel both raise the
 * one close handler and unsubscribe from display-settings changes. Until then, those changes keep
 * resizing the view to the screen.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using SureLockWin8.Model;
using Utility.Common;
using System.IO;
using Utility;
public sealed class AutoImportDialog : ViewModelBase, IViewModel
{

private OpenFileDialog openFileDialog;

/// <summary>
/// Close notification, raised by both a successful OK and Cancel.
/// </summary>
private EventHandler<EventArgs> OnOKClicked;

private Thickness buttonMarginValue;

private double buttonWidthValue;

private double viewWidthValue;

private double viewHeightValue;

private string fileNameValue;

    public AutoImportDialog(RootModel rootmodel)
    {
       
        this.rootModel = rootmodel;
        this.Filename = this.rootModel.AutoImportFileName;
        SetViewSizeAndPosition();
        // Subscribed as a named method so that ok_Click and Cancel_Click can remove it.
        SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;
    }

    public void AddCloseHandler(EventHandler<EventArgs> handler)
    {
        OnOKClicked += handler;
    }

    public void RemoveCloseHandler(EventHandler<EventArgs> handler)
    {
        OnOKClicked -= handler;
    }

    private void DisplaySettingsChanged(object sender, EventArgs e)
    {
        SetViewSizeAndPosition();
    }

    /// <summary>
    /// Scales a 900x220 box laid out for a 1366x768 landscape screen, or a 600x220 box for a
    /// 768x1366 portrait screen. The bottom button margin is 5/220 of the height in landscape and
    /// 5/200 in portrait, so on those reference screens it is 5 and 5.5. ButtonWidth stays 100
    /// whatever the screen.
    /// </summary>
    private void SetViewSizeAndPosition()
    {
        double primaryScreenHeight2 = System.Windows.SystemParameters.PrimaryScreenHeight;
        double primaryScreenWidth2 = System.Windows.SystemParameters.PrimaryScreenWidth;
        if (AppHelpers.IsLandscapeScreen())
        {
            ViewWidth = primaryScreenWidth2 * 900 / 1366;
            ViewHeight = primaryScreenHeight2 * 220 / 768;
            ButtonMargin = new Thickness(0, 0, 0, ViewHeight * 5 / 220);
        }
        else
        {
            ViewWidth = primaryScreenWidth2 * 600 / 768;
            ViewHeight = primaryScreenHeight2 * 220 / 1366;
            ButtonMargin = new Thickness(0, 0, 0, ViewHeight * 5 / 200);
        }
        ButtonWidth = 100;
    }

     public Thickness ButtonMargin
     {
         get
         {
             return buttonMarginValue;
         }
         set
         {
             buttonMarginValue = value;
             OnPropertyChanged("ButtonMargin");
         }
     }
    
     public double ButtonWidth
     {
         get
         {
             return buttonWidthValue;
         }
         set
         {
             buttonWidthValue = value;
             OnPropertyChanged("ButtonWidth");
         }
     }

     public double ViewWidth
     {
         get
         {
             return viewWidthValue;
         }
         set
         {
             viewWidthValue = value;
             OnPropertyChanged("ViewWidth");
         }
     }

     public double ViewHeight
     {
         get
         {
             return viewHeightValue;
         }
         set
         {
             viewHeightValue = value;
             OnPropertyChanged("ViewHeight");
         }
     }

     public String Filename
     {
         get
         {
             return fileNameValue;
         }
         set
         {
             fileNameValue = value;             
             OnPropertyChanged("Filename");
         }
     }

    
    private Utility.Common.RelayCommand ok;
    /// <summary>
    /// Gets the command that handles OK click
    /// </summary>
    public ICommand OK
    {
        get
        {
            if (ok == null)
            {
                ok = new Utility.Common.RelayCommand(ok_Click);
            }
            return ok;
        }
    }

    /// <summary>
    /// Handles the OK click
    /// </summary>
    /// <param name="sender"></param>
    private void ok_Click(object sender)
    {
        
        // Blank or whitespace input shows an error and leaves the dialog open with nothing stored.
        if (String.IsNullOrWhiteSpace(Filename))
        {
            MessageBox.Show(Strings.EnterValidAutoImportFilePath, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        // A path that passes isHttpImport is accepted without a file check. Any other path must
        // exist on disk.
        if (Utils.isHttpImport(Filename) || File.Exists(Filename))
        {
            rootModel.AutoImportFileName = Filename;
            if (OnOKClicked != null)
                OnOKClicked(this, null);
            SystemEvents.DisplaySettingsChanged -= DisplaySettingsChanged;
        }
        else
        {
            // On failure the dialog stays open and the display subscription stays in place, so the
            // path can be corrected.
            MessageBox.Show(Strings.SpecifiedFileNotExists, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }        
    }

    private Utility.Common.RelayCommand launchKeyboard;

    /// <summary>
    /// Gets the command that handles the click of launch keyboard
    /// </summary>
    public ICommand LaunchKeyboard
    {
        get
        {
            if (launchKeyboard == null)
            {
                launchKeyboard = new Utility.Common.RelayCommand(LaunchKeyboard_Click);
            }
            return launchKeyboard;
        }
    }

    /// <summary>
    /// Handles click of launch keyboard
    /// </summary>
    /// <param name="sender"></param>
    private void LaunchKeyboard_Click(object sender)
    {
        WindowManager.LaunchTouchKeyboard(rootModel);
    }
    


    private Utility.Common.RelayCommand cancel;

    /// <summary>
    /// Gets the command that handles cancel click
    /// </summary>

    public ICommand Cancel
    {
        get
        {
            if (cancel == null)
            {
                cancel = new Utility.Common.RelayCommand(Cancel_Click);
            }
            return cancel;
        }
    }

    /// <summary>
    /// Handles click of cancel button
    /// </summary>
    /// <param name="sender"></param>
    private void Cancel_Click(object sender)
    {
       
        // Raises the same handler as OK with identical arguments, but stores nothing.
        if (OnOKClicked != null)
            OnOKClicked(this, null);
        SystemEvents.DisplaySettingsChanged -= DisplaySettingsChanged;
        
    }


    private Utility.Common.RelayCommand browse;

    /// <summary>
    /// Gets the command that handles browse click
    /// </summary>

    public ICommand Browse
    {
        get
        {
            if (browse == null)
            {
                browse = new Utility.Common.RelayCommand(Browse_Click);
            }
            return browse;
        }
    }

    /// <summary>
    /// Handles click of browse button
    /// </summary>
    /// <param name="sender"></param>
    private void Browse_Click(object sender)
    {
       try
        {
            // A new dialog is created on each click and kept in the field.
            openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "XML files (*XML)|*.xml|All files(*.*)|*.*";
            openFileDialog.InitialDirectory = Utility.LockDownProfile.GetLockDownProfileDirectory();
            // The dialog result is not checked; the file name test below decides instead.
            openFileDialog.ShowDialog();
            // An empty SafeFileName means no file was chosen, so Filename keeps its earlier value.
            if (!openFileDialog.SafeFileName.Equals(String.Empty))
                Filename = openFileDialog.FileName;
                       
        }
        catch (Exception ex)
        {
            // Errors from the dialog or the profile-directory lookup are logged, and Filename is
            // left unchanged.
            Utility.Logger.Logger.LogException(ex);
        }
    }
}
