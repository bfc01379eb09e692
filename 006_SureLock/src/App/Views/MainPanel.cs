/*
 * Code-behind for several tablet WPF views and one view model. The windows subscribe to the static
 * SystemEvents.DisplaySettingsChanged event so they can re-center or re-size when the screen
 * changes, and they remove that handler again when they close. The input panels give logical focus
 * to their text box and put the caret at the end of its text whenever they become visible.
 * AutoImportViewModel sizes its view from the primary screen scaled against a 1366 by 768 layout
 * and turns a chosen index into an ImportSource. It then writes that choice to the root model,
 * saves the model, raises its close event and detaches from display changes.
 */
namespace App.Views
{
    /// <summary>
    /// SecondaryLaunchModePasswordInputViewTablet
    /// </summary>
    public sealed partial class MainPanel : CenteredWindowBase // Tablet
    {
        /// <summary>
        /// 生成構造体MainPanel
        /// </summary>
        public MainPanel()
        {
            this.InitializeComponent();

            // SystemEvents is static, so this subscription keeps the window reachable until
            // OnWindowClosing removes it; a window dropped without that call would go on
            // re-centering after display changes.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += this.OnDisplaySettingsChanged; // 画面解像度が変更された
            // Centers once at construction; later centering happens only through
            // OnDisplaySettingsChanged.
            this.CenterOnScreen();

            // The handler tests Visibility rather than the event's new value, so it acts only when
            // the window's own Visibility is Visible.
            this.IsVisibleChanged += (e, x) =>
            {
                if (this.Visibility == System.Windows.Visibility.Visible)
                {
                    this.nameBox.Focus();
                    // Putting the caret after the last character means typing appends to any text
                    // already in the box instead of inserting at the start.
                    this.nameBox.CaretIndex = this.nameBox.Text.Length;
                }
            };
        }

        /// <summary>
        /// 画面解像度が変更された
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnDisplaySettingsChanged(object e, System.EventArgs x)
        {
            // Re-centers against the new screen size, so a rotation or resolution change does not
            // leave the window off-center or partly off-screen.
            this.CenterOnScreen();
        }

        /// <summary>
        /// 閉じるときの処理
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnWindowClosing(object e, System.ComponentModel.CancelEventArgs x)
        {
            // Must run before the window is gone; otherwise the static event still holds this
            // window and calls CenterOnScreen on it after later display changes.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= this.OnDisplaySettingsChanged; // イベントから外す
        }

        /// <summary>
        /// 親ウィンドウをドラッグで移動
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnDragAreaMouseDown(object e, System.Windows.Input.MouseButtonEventArgs x)
        {
            // Only the left button starts a drag; DragMove is meant to be called while the left
            // button is down.
            if (x.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }

    /// <summary>
    /// AppsComboBoxList.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class AppListPanel : System.Windows.Controls.UserControl // Tablet
    {
        /// <summary>
        /// 生成構造体AppListPanel
        /// </summary>
        public AppListPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 選択状態を解除
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnItemSelectionChanged(object e, System.Windows.Controls.SelectionChangedEventArgs x)
        {
            // Clears the selection each time it changes, so the list shows items but never keeps
            // one selected; UnselectAll raises SelectionChanged again with nothing selected.
            this.itemList.UnselectAll();
        }
    }

    /// <summary>
    /// SecondaryLaunchModeLockTablet
    /// </summary>
    public sealed partial class LockWindow : CenteredWindowBase // Tablet
    {
        /// <summary>
        /// 生成構造体LockWindow
        /// </summary>
        public LockWindow()
        {
            this.InitializeComponent();

            // Unlike MainPanel, this constructor does not call CenterOnScreen itself, so within
            // this class the window is centered only after a display change.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += this.OnDisplaySettingsChanged; // 画面解像度が変更された
        }

        /// <summary>
        /// 画面解像度が変更された
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnDisplaySettingsChanged(object e, System.EventArgs x)
        {
            this.CenterOnScreen();
        }

        /// <summary>
        /// 閉じるときの処理
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnWindowClosing(object e, System.ComponentModel.CancelEventArgs x)
        {
            // Paired with the subscription in the constructor; without it the static event keeps
            // the window alive and keeps calling CenterOnScreen.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= this.OnDisplaySettingsChanged; // イベントから外す
        }
    }

    /// <summary>
    /// SecondaryLaunchModeScreenSaver.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class ProgressPanel : System.Windows.Controls.UserControl // Tablet
    {
        /// <summary>
        /// 生成構造体ProgressPanel
        /// </summary>
        public ProgressPanel()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// ChildWindow
    /// </summary>
    public sealed partial class TaskbarLayoutWindow : System.Windows.Window // Tablet
    {
        /// <summary>
        /// ChildWindow
        /// </summary>
        public TaskbarLayoutWindow()
        {
            this.InitializeComponent();
            // The handler is removed only in the close-button handler, so a window closed some
            // other way stays subscribed.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += this.OnDisplaySettingsChanged; // 画面解像度が変更された
        }

        /// <summary>
        /// 画面解像度が変更された
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnDisplaySettingsChanged(object e, System.EventArgs x)
        {
            // Recomputes height and width instead of re-centering, because this window spans the
            // full primary-screen width.
            this.AdjustLayout();
        }

        /// <summary>
        /// UI調整
        /// </summary>
        private void AdjustLayout()
        {
            // タスクバー情報取得
            Utility.Common.Win32.MinimizedMetrics metrix = default(Utility.Common.Win32.MinimizedMetrics);
            // cbSize must hold the marshaled size of the structure before the native call, since
            // SystemParametersInfo reads it to check the buffer it fills.
            metrix.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(metrix);
            // The structure is passed by ref so the native call can write into it; its fields are
            // read right after.
            Utility.Common.Win32.SystemParametersInfo(Utility.Common.Win32.SPI.SPI_GETWORKAREA, metrix.cbSize, ref metrix, 0);

            // 高さ、幅を変更する
            this.Height = metrix.iVertGap;
            // Width follows the primary screen in device-independent units, so the window covers
            // the whole screen width.
            this.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
        }

        /// <summary>
        /// WindowLoaded
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnLoaded(object e, System.Windows.RoutedEventArgs x)
        {
            this.AdjustLayout();

            // The handle is nonzero only once the native window exists, which is true by the time
            // Loaded fires; the check keeps a zero handle out of the native call.
            System.IntPtr handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            if (handle != System.IntPtr.Zero)
            {
                // SetTopWindow is given the native handle of this window.
                Utility.Common.Win32.SetTopWindow(handle); // Never Once Again抑制ダイアログを最前面にする
            }
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnCloseButtonPreviewMouseLeftButtonDown(object e, System.Windows.Input.MouseButtonEventArgs x)
        {
            // Close runs first, then the static handler is removed, so no display change after
            // this point resizes the closed window.
            this.Close();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= this.OnDisplaySettingsChanged; // イベントから外す
        }
    }

    /// <summary>
    /// アンロックパスワード入力ビュー
    /// </summary>
    public sealed partial class DelayedFocusPanel : System.Windows.Controls.UserControl // Tablet
    {
        /// <summary>
        /// アンロックパスワード入力ビュー
        /// </summary>
        public DelayedFocusPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 表示時フォーカスを調整
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnVisibleChanged(object e, System.Windows.DependencyPropertyChangedEventArgs x)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                // SetFocusedElement sets logical focus within the box's focus scope, which is the
                // element that gets keyboard focus when that scope becomes active.
                var focusScope = System.Windows.Input.FocusManager.GetFocusScope(this.searchBox);
                System.Windows.Input.FocusManager.SetFocusedElement(focusScope, this.searchBox);
                // A selection start equal to the text length puts the caret after the last
                // character with no text selected.
                this.searchBox.SelectionStart = this.searchBox.Text.Length;
            }
        }
    }

    /// <summary>
    /// 管理者パスワード入力ビュー
    /// </summary>
    public sealed partial class AdminPasswordPanel : System.Windows.Controls.UserControl // Tablet
    {
        /// <summary>
        /// 管理者パスワード入力ビュー
        /// </summary>
        public AdminPasswordPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 表示時フォーカスを調整
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnVisibleChanged(object e, System.Windows.DependencyPropertyChangedEventArgs x)
        {
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                // Same focus pattern as DelayedFocusPanel, applied to textBox.
                var keySignScope = System.Windows.Input.FocusManager.GetFocusScope(this.textBox);
                System.Windows.Input.FocusManager.SetFocusedElement(keySignScope, this.textBox);
                this.textBox.SelectionStart = this.textBox.Text.Length;
            }
        }
    }

    /// <summary>
    /// ソフトウエアキーボードPINロック解除ビュー
    /// </summary>
    public sealed partial class PinUnlockPanel : System.Windows.Controls.UserControl // Tablet
    {
        /// <summary>
        /// PINロック解除ビュー生成
        /// </summary>
        public PinUnlockPanel()
        {
            this.InitializeComponent();

            // The handler is attached in code here, so it runs on every visibility change of this
            // panel.
            this.IsVisibleChanged += this.OnVisibleChanged; // Visibleプロパティの変更時の処理を追加
        }

        /// <summary>
        /// Visibleプロパティの変更時の処理
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnVisibleChanged(object e, System.Windows.DependencyPropertyChangedEventArgs x)
        {
            // 画面が出ている時
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                // Logical focus goes to entryBox within its own focus scope, then CaretIndex moves
                // the caret to the end of any existing text.
                System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(this.entryBox), this.entryBox);
                this.entryBox.CaretIndex = this.entryBox.Text.Length;
            }
        }
    }

    /// <summary>
    /// ソフトウエアキーボード オリジナルパスワードビュー
    /// </summary>
    public sealed partial class InlineCaretPanel : System.Windows.Controls.UserControl // Tablet
    {
        /// <summary>
        /// オリジナルパスワードビュー生成
        /// </summary>
        public InlineCaretPanel()
        {
            this.InitializeComponent();

            // Done in a lambda, so the handler cannot be detached later; it lives as long as the
            // panel.
            this.IsVisibleChanged += (e, x) =>
            {
                // 画面が出ている時
                if (this.Visibility == System.Windows.Visibility.Visible)
                {
                    // Same focus-and-caret steps as PinUnlockPanel, applied to inputBox.
                    System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(this.inputBox), this.inputBox);
                    this.inputBox.CaretIndex = this.inputBox.Text.Length;
                }
            };
        }
    }

    /// <summary>
    /// ソフトウエアキーボード オートインポート設定ビューモデル
    /// </summary>
    public sealed class AutoImportViewModel : ViewModelBase // Tablet
    {
        /// <summary>
        /// 閉じる処理の通知クラス
        /// </summary>
        private System.EventHandler<System.EventArgs> closeEvent;

        /// <summary>
        /// ボタンのマージン
        /// </summary>
        private System.Windows.Thickness buttonMargin;

        /// <summary>
        /// ボタンの高さ
        /// </summary>
        private double buttonHeight;

        /// <summary>
        /// ボタンの幅
        /// </summary>
        private double buttonWidth;

        /// <summary>
        /// ビューの幅
        /// </summary>
        private double viewWidth;

        /// <summary>
        /// リストの高さ
        /// </summary>
        private double listHeight;

        /// <summary>
        /// ビューの高さ
        /// </summary>
        private double viewHeight;

        /// <summary>
        /// 選択項目
        /// </summary>
        private ImportSource selectedRadioButton;

        /// <summary>
        /// ファイルボタン押下
        /// </summary>
        private Utility.Common.RelayCommand radioButtonFileChecked;

        /// <summary>
        /// クラウドボタン押下
        /// </summary>
        private Utility.Common.RelayCommand radioButtonCloudChecked;

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        private Utility.Common.RelayCommand cancelCommand;

        /// <summary>
        /// 選択項目
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoImportViewModel" /> class.
        /// </summary>
        /// <param name="rootModel">ルートビューモデル</param>
        public AutoImportViewModel(SureLockWin8.Model.RootModel rootModel)
        {
            // rootModel must be set before Initialize, because Initialize reads AutoImportSource
            // from it.
            this.rootModel = rootModel;
            // Unless the stored source is -1, Initialize goes through SetImportSource, which
            // writes the value back, saves the model and runs CloseView during construction; no
            // close handlers are registered yet at that point.
            this.Initialize();
            // Subscribing after Initialize means the removal CloseView may perform inside
            // Initialize does not cancel this subscription.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += this.OnDisplaySettingsChanged; // 画面解像度が変更された
        }

        /// <summary>
        /// 閉じるプロパティ変更イベント
        /// </summary>
        /// <param name="e">e</param>
        public void AddRefreshHandler(System.EventHandler<System.EventArgs> e)
        {
            // Lock-free add: read the field, build the combined delegate, and store it only if the
            // field still holds the value that was read.
            System.EventHandler<System.EventArgs> d, comparand;
            d = this.closeEvent;
            do
            {
                comparand = d;
                // CompareExchange returns the field's value before the attempt; if another thread
                // changed it in between, the loop runs again with that newer value, so no
                // concurrent add or remove is lost.
                d = (System.EventHandler<System.EventArgs>)System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.closeEvent, (System.EventHandler<System.EventArgs>)System.Delegate.Combine(comparand, e), comparand);
            }
            while ((object)d != comparand);
        }

        /// <summary>
        /// 閉じるプロパティ変更イベント
        /// </summary>
        /// <param name="e">e</param>
        public void RemoveRefreshHandler(System.EventHandler<System.EventArgs> e)
        {
            System.EventHandler<System.EventArgs> d, comparand;
            d = this.closeEvent;
            do
            {
                comparand = d;
                // Same retry loop with Delegate.Remove; removing a handler that is not in the list
                // leaves the delegate unchanged.
                d = (System.EventHandler<System.EventArgs>)System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.closeEvent, (System.EventHandler<System.EventArgs>)System.Delegate.Remove(comparand, e), comparand);
            }
            while ((object)d != comparand);
        }

        /// <summary>
        /// 画面解像度が変更された
        /// </summary>
        /// <param name="e">e</param>
        /// <param name="x">x</param>
        private void OnDisplaySettingsChanged(object e, System.EventArgs x)
        {
            this.AdjustLayout();
        }

        /// <summary>
        /// 表示を調整する
        /// </summary>
        private void Initialize()
        {
            // レジストリから項目を読み込み
            this.SetImportSource(this.rootModel.AutoImportSource);
            // Runs after SetImportSource, so layout values are set even when that call has already
            // closed the view.
            this.AdjustLayout();
        }

        /// <summary>
        /// 表示を調整する
        /// </summary>
        private void AdjustLayout()
        {
            // 高さ調整
            double screenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
            double screenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;

            // Reference sizes are 1366 by 768 landscape and 768 by 1366 portrait; the trailing
            // comments give the size in units at exactly that resolution.
            if (AppHelpers.IsLandscapeScreen())
            {
                // 横向き
                this.ViewWidth = screenWidth * 900 / 1366; // 900
                // For example, on a 1920 by 1080 landscape screen ViewWidth is 1920 * 900 / 1366,
                // about 1265, and ViewHeight is 1080 * 330 / 768, or 464.06.
                this.ViewHeight = screenHeight * 330 / 768; // 330
                this.ListHeight = screenHeight * 300 / 768; // 300
                this.ButtonWidth = screenWidth * 300 / 1366; // 300
                this.ButtonHeight = screenHeight * 50 / 768; // 50
            }
            else
            {
                // 縦向き
                this.ViewWidth = screenWidth * 600 / 768; // 600
                // In portrait the height divisor becomes 1366 and the width divisor 768, so a 768
                // by 1366 screen yields the same 600, 330, 300, 300 and 50 as the comments.
                this.ViewHeight = screenHeight * 330 / 1366; // 330
                this.ListHeight = screenHeight * 300 / 1366; // 300
                this.ButtonWidth = screenWidth * 300 / 768; // 300
                this.ButtonHeight = screenHeight * 50 / 1366; // 50
            }
            // The bottom margin keeps a ratio of 15 to 330 of the view height: 330 gives 15, and
            // 464.06 gives about 21.09.
            this.ButtonMargin = new System.Windows.Thickness(0, 0, 0, this.ViewHeight * 15 / 330);
        }

        /// <summary>
        /// 更新通知プロパティ:ボタンのマージン
        /// </summary>
        public System.Windows.Thickness ButtonMargin
        {
            get
            {
                return this.buttonMargin;
            }

            set
            {
                this.buttonMargin = value;
                this.OnPropertyChanged("ButtonMargin");
            }
        }

        /// <summary>
        /// 更新通知プロパティ:ボタンの高さ
        /// </summary>
        public double ButtonHeight
        {
            get
            {
                return this.buttonHeight;
            }

            set
            {
                this.buttonHeight = value;
                this.OnPropertyChanged("ButtonHeight");
            }
        }

        /// <summary>
        /// 更新通知プロパティ:ボタンの幅
        /// </summary>
        public double ButtonWidth
        {
            get
            {
                return this.buttonWidth;
            }

            set
            {
                this.buttonWidth = value;
                this.OnPropertyChanged("ButtonWidth");
            }
        }

        /// <summary>
        /// 更新通知プロパティ:ビューの幅
        /// </summary>
        public double ViewWidth
        {
            get
            {
                return this.viewWidth;
            }

            set
            {
                this.viewWidth = value;
                this.OnPropertyChanged("ViewWidth");
            }
        }

        /// <summary>
        /// 更新通知プロパティ:リストの高さ
        /// </summary>
        public double ListHeight
        {
            get
            {
                return this.listHeight;
            }

            set
            {
                this.listHeight = value;
                this.OnPropertyChanged("ListHeight");
            }
        }

        /// <summary>
        /// 更新通知プロパティ:ビューの高さ
        /// </summary>
        public double ViewHeight
        {
            get
            {
                return this.viewHeight;
            }

            set
            {
                this.viewHeight = value;
                this.OnPropertyChanged("ViewHeight");
            }
        }

        /// <summary>
        /// 更新通知プロパティ:選択項目
        /// </summary>
        public ImportSource SelectedRadioButton
        {
            get
            {
                return this.selectedRadioButton;
            }

            set
            {
                this.selectedRadioButton = value;

                this.OnPropertyChanged("SelectedRadioButton");
            }
        }

        /// <summary>
        /// ファイルボタン押下コマンド
        /// </summary>
        public System.Windows.Input.ICommand RadioButtonFileChecked
        {
            get
            {
                // Created once on first read; later reads return the same command instance, so
                // bindings always see one object.
                if (this.radioButtonFileChecked == null)
                {
                    this.radioButtonFileChecked = new Utility.Common.RelayCommand(e =>
                    {
                        // Picking File runs the whole SetImportSource path, including saving and
                        // closing the view.
                        this.SetImportSource((int)ImportSource.File);
                    });
                }

                return this.radioButtonFileChecked;
            }
        }

        /// <summary>
        /// クラウドボタン押下コマンド
        /// </summary>
        public System.Windows.Input.ICommand RadioButtonCloudChecked
        {
            get
            {
                if (this.radioButtonCloudChecked == null)
                {
                    // Cloud goes through OnCloudChecked, which takes the same path as File with
                    // the value 1.
                    this.radioButtonCloudChecked = new Utility.Common.RelayCommand(this.OnCloudChecked);
                }

                return this.radioButtonCloudChecked;
            }
        }

        /// <summary>
        /// キャンセルボタン押下コマンド
        /// </summary>
        public System.Windows.Input.ICommand Cancel
        {
            get
            {
                if (this.cancelCommand == null)
                {
                    this.cancelCommand = new Utility.Common.RelayCommand(this.OnCancel);
                }

                return this.cancelCommand;
            }
        }

        /// <summary>
        /// 更新通知プロパティ:選択項目
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                this.selectedIndex = value;

                // The setter stores the index and calls SetImportSource, which for any value but
                // -1 saves the model and closes the view before PropertyChanged is raised.
                this.SetImportSource(value);
                this.OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// オートインポート項目を設定
        /// </summary>
        /// <param name="x">選択項目</param>
        private void SetImportSource(int x)
        {
            // 0 and 1 map to the two ImportSource members. Any other value except -1 matches no
            // case, so the radio selection stays as it was, but the value is still stored and the
            // view still closes.
            switch (x)
            {
                case 0:
                    this.SelectedRadioButton = ImportSource.File;
                    break;
                case 1:
                    this.SelectedRadioButton = ImportSource.Cloud;
                    break;
                // -1 exits before anything is saved, so the model keeps its old value and the view
                // stays open.
                case -1:
                    return; // なにもしない
            }

            // 値を保存
            this.rootModel.AutoImportSource = x;
            // The value is written to rootModel first, so CloseView saves the new choice.
            this.CloseView();
        }

        /// <summary>
        ///  画面を閉じる
        /// </summary>
        private void CloseView()
        {
            // 表示時間を延長する
            AppHelpers.SaveModelToFile(this.rootModel, string.Empty, false);

            // ソフトウエアキーボードを閉じる。
            if (this.closeEvent != null)
            {
                // The close event is raised with this as sender and null as its arguments, so
                // handlers must not read the arguments.
                this.closeEvent(this, null);
            }

            // After this call, display changes no longer adjust this view model's layout.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= this.OnDisplaySettingsChanged; // イベントから外す
        }

        /// <summary>
        /// クラウドボタン押下
        /// </summary>
        /// <param name="e">e</param>
        private void OnCloudChecked(object e)
        {
            // Casting the enum keeps the value in step with the Cloud case in SetImportSource.
            this.SetImportSource((int)ImportSource.Cloud);
        }

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        /// <param name="e">e</param>
        private void OnCancel(object e)
        {
            // Cancel skips SetImportSource, so AutoImportSource keeps its value, but CloseView
            // still saves the model and raises the close event.
            this.CloseView();
        }

        /// <summary>
        /// オートインポート画面向け選択項目
        /// </summary>
        public enum ImportSource
        {
            /// <summary>
            /// ファイル
            /// </summary>
            File = 0,

            /// <summary>
            /// クラウド
            /// </summary>
            Cloud = 1
        }
    }
}
