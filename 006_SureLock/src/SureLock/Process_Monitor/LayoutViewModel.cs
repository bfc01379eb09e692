/*
 * Sizes a layout-choice view in proportion to the primary screen and records the layout the user
 * picks in the root model's PreferredActivationID. The constructor computes the sizes once and
 * subscribes to display-setting changes, so they are recomputed when the resolution changes.
 * Picking a list item maps its Name to an ID and then goes through the same path as the Cancel
 * command. That path saves the model, raises Closed and drops the display-settings subscription.
 */
using SureLockWin8.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utility.Common;

public sealed class LayoutViewModel : ViewModelBase, IViewModel
{
    #region Declarations

    public event EventHandler<EventArgs> Closed;

    private double _buttonWidth;
    private double _viewWidth;
    private double _viewHeight;
    private double _listHeight;

    private Thickness _buttonMargin;

    private ListViewItem _listItem = new ListViewItem();

    private RelayCommand _cancelCommand;

    #endregion
   
    #region Constructor

    public LayoutViewModel(RootModel rootSettings)
    {
        this.rootModel = rootSettings;
        UpdateViewSize();
        // SystemEvents is static, so this handler keeps the instance referenced until CancelAction
        // unsubscribes it.
        Microsoft.Win32.SystemEvents.DisplaySettingsChanged += NotifyResolutionChanged;
    }
    #endregion

    public int SelectedIndex
    {
        get
        {
            return rootModel.PreferredActivationID;
        }
        // Writes straight into the root model by reference; unlike picking a list item, this
        // neither saves the model nor closes the view.
        set { SetProperty("SelectedIndex", ref rootModel.PreferredActivationID, value); }
    }

    private void NotifyResolutionChanged(object sender, EventArgs e)
    {
        UpdateViewSize();
    }

    private void UpdateViewSize()
    {
        double baseResolutionHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
        double baseResolutionWidth = System.Windows.SystemParameters.PrimaryScreenWidth;

        // Each size is the screen dimension scaled by a fixed ratio over 1366 or 768, and portrait
        // swaps which divisor goes with width and height. For example, a 1920x1080 landscape
        // screen gives ViewWidth 1920*900/1366 ≈ 1265 and ViewHeight 1080*450/768 ≈ 633.
        if (AppHelpers.IsLandscapeScreen())
        {
            ViewWidth = (baseResolutionWidth * 900) / 1366;
            ViewHeight = (baseResolutionHeight * 450) / 768;
        }
        else
        {
            ViewWidth = baseResolutionWidth * 600 / 768;
            ViewHeight = baseResolutionHeight * 450 / 1366;
        }

        // These must follow the two assignments above because they derive from them: the bottom
        // margin is ViewHeight/90, the button width is a third of ViewWidth, and the list height
        // is two thirds of ViewHeight.
        ButtonMargin = new Thickness(0, 0, 0, ViewHeight * 5 / 450);
        ButtonWidth = ViewWidth * 300 / 900;
        ListHeight = ViewHeight * 300 / 450;
    }

    public double ButtonWidth
    {
        get { return _buttonWidth; }
        set
        {
            _buttonWidth = value;
            OnPropertyChanged("ButtonWidth");
        }
    }

    public double ViewWidth
    {
        get { return _viewWidth; }
        set
        {
            _viewWidth = value;
            OnPropertyChanged("ViewWidth");
        }
    }

    public double ViewHeight
    {
        get { return _viewHeight; }
        set
        {
            _viewHeight = value;
            OnPropertyChanged("ViewHeight");
        }
    }

    public double ListHeight
    {
        get { return _listHeight; }
        set
        {
            _listHeight = value;
            OnPropertyChanged("ListHeight");
        }
    }

    public Thickness ButtonMargin
    {
        get { return _buttonMargin; }
        set
        {
            _buttonMargin = value;
            OnPropertyChanged("ButtonMargin");
        }
    }

    public ListViewItem listItem
    {
        get { return _listItem; }
        set
        {
            _listItem = value;
            // Runs before the change notification, so selecting an item saves and closes the view
            // before bindings see the new value.
            SetValueBasedOnRelectedItem(_listItem);
            OnPropertyChanged("listItem");
        }
    }

    /// <summary>
    /// Cancel command
    /// </summary>
    public ICommand Cancel
    {
        get
        {
            if (_cancelCommand == null)
            {
                _cancelCommand = new RelayCommand(d =>
                {
                    CancelAction();
                });
            }
            return _cancelCommand;
        }
    }

    private void SetValueBasedOnRelectedItem(ListViewItem listItem)
    {
        if (listItem != null)
        {
            switch (listItem.Name)
            {
                case "NormalView":
                    rootModel.PreferredActivationID = 0;
                    break;
                case "WidescreenView":
                    rootModel.PreferredActivationID = 1;
                    break;
                case "PortraitView":
                    rootModel.PreferredActivationID = 2;
                    break;
                case "LandscapeView":
                    rootModel.PreferredActivationID = 3;
                    break;
                // Any unrecognised Name falls back to 0, the same as NormalView; a null item
                // changes nothing and leaves the view open.
                default:
                    rootModel.PreferredActivationID = 0;
                    break;
            }

            CancelAction();
        }
    }

    /// <summary>
    /// This method saves the settings and closes the view.
    /// </summary>
    private void CancelAction()
    {
        AppHelpers.SaveModelToFile(rootModel, string.Empty, false);

        if (Closed != null)
        {
            Closed(this, null);
        }

        Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= NotifyResolutionChanged;
    }
}
