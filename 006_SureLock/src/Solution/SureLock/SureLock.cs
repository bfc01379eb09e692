/*
 * Defines the WPF application entry point, two data-binding helpers and a list control. Main
 * builds MainApplication. Its constructor builds the root model from a settings path, falling back
 * to a default model on an empty file or any error, and only then subscribes to Startup.
 * LoadComponentOnce then loads the markup, and Run raises Startup. OnAppStartup picks a mode from
 * the command-line arguments: one mode sets up the lockdown monitor, session hooks and main
 * window, while the others run a scripted settings operation or registry-driven provisioning and
 * then shut down. IdToTextConverter and SettingsTemplateSelector serve bindings, the latter
 * choosing a template key from the shared settings model's icon flags.
 */
#pragma warning disable 1591

namespace App {
    
    
    /// <summary>
    /// App
    /// </summary>
    public sealed class MainApplication : global::System.Windows.Application {
        /// <summary>
        /// Settings model used by every startup mode. The constructor and the startup catch both
        /// replace it with new RootModel(true) when loading fails.
        /// </summary>
        private global::SureLockWin8.Model.RootModel rootModel;

        /// <summary>
        /// Path returned by LayoutService.ekq(string.Empty). When it is null or empty, no file is
        /// read and the default model is used.
        /// </summary>
        private string settingsFilePath;

        /// <summary>
        /// Static, so one LockdownMonitor serves the whole process. OnAppStartup creates it only
        /// while it is still null.
        /// </summary>
        public static LockdownMonitor Monitor;
        /// <summary>
        /// Guards LoadComponentOnce so the markup is loaded at most once per instance.
        /// </summary>
        private bool _contentLoaded;
        
        /// <summary>
        /// Runs before the markup is loaded and before Run, so rootModel is ready when Startup
        /// fires. IsShellEnabled is called outside the try, so a registry exception there escapes
        /// the constructor.
        /// </summary>
        public MainApplication() {
            global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80908421));
                // StartupHelper.fjl runs only when the registry check returns true.
                if (IsShellEnabled()) {
                StartupHelper.fjl();
            }
                settingsFilePath = LayoutService.ekq(string.Empty);
            string json = string.Empty;
            try {
                // The text is read only to test that it is non-empty; apu builds the model from
                // the path itself. A missing file and empty text both lead to the default model.
                if (!string.IsNullOrEmpty(settingsFilePath) && global::System.IO.File.Exists(settingsFilePath)) {
                    json = global::System.IO.File.ReadAllText(settingsFilePath);
                }
                if (!string.IsNullOrEmpty(json)) {
                        rootModel = ModelLoader.apu(settingsFilePath);
                } else {
                    rootModel = new global::SureLockWin8.Model.RootModel(true);
                }
            } catch (global::System.Exception ex) {
                // Any failure while reading or loading is logged with its stack trace and falls
                // back to the default model, so startup continues with defaults.
                global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80908406) + ex.StackTrace);
                    rootModel = new global::SureLockWin8.Model.RootModel(true);
                    }
            global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80908396));
            // Subscribed last, so OnAppStartup always sees either the loaded model or the default
            // one.
            this.Startup += new global::System.Windows.StartupEventHandler(this.OnAppStartup);
        }

        /// <summary>
        /// ShellContext.exx is called only when ssModel.EnableTaskbar is false; otherwise nothing
        /// happens.
        /// </summary>
        private void HideTaskbarIfDisabled() {
            if (!this.rootModel.ssModel.EnableTaskbar) {
                ShellContext.exx();
            }
        }

        /// <summary>
        /// Returns true only when the LocalMachine subkey exists and its value's string form equals
        /// the expected text exactly (ordinal, case-sensitive Equals). A missing key or value
        /// returns false. The key is opened with write access, and no exception is caught here.
        /// </summary>
        public static bool IsShellEnabled() {
            object registryValue = null;
            bool isblocked = false;
            using (global::Microsoft.Win32.RegistryKey RDPRegisterry = global::Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceStrings.ro(-80908373), true)) {
                if (RDPRegisterry != null) {
                    object obj = RDPRegisterry.GetValue(ResourceStrings.ro(-80908341));
                    if (obj != null) {
                        registryValue = obj;
                    }
                    if (registryValue != null) {
                        if (registryValue.ToString().Equals(ResourceStrings.ro(-80908322))) {
                            isblocked = true;
                        }
                    }
                    RDPRegisterry.Close();
                }
            }
            return isblocked;
        }

        /// <summary>
        /// Writes two DWORD values, taken from the BrowserPolicy returned by SessionHandler.bjg,
        /// into a LocalMachine subkey. Nothing is written if the key is missing or bjg returns
        /// null. Any exception, such as denied registry access, is logged and swallowed so startup
        /// continues.
        /// </summary>
        private void ApplySessionRestrictions() {
            try {
                global::Microsoft.Win32.RegistryKey RDPRegisterry = global::Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceStrings.ro(-80908330), true);
                if (RDPRegisterry != null) {
                    BrowserPolicy restrictrdptoinactivemodel = SessionHandler.bjg();
                    if (restrictrdptoinactivemodel != null) {
                        RDPRegisterry.SetValue(ResourceStrings.ro(-80908298), restrictrdptoinactivemodel.cer(), global::Microsoft.Win32.RegistryValueKind.DWord);
                        RDPRegisterry.SetValue(ResourceStrings.ro(-80908796), restrictrdptoinactivemodel.cep(), global::Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    RDPRegisterry.Close();
                }
            } catch (global::System.Exception ex) {
                global::Utility.Logger.Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Chooses a mode from the first argument. The second and third modes need exactly two and
        /// three arguments, so any other count makes them fall through. With no arguments, an error
        /// box is shown and the application shuts down.
        /// </summary>
        private void OnAppStartup(object sender, global::System.Windows.StartupEventArgs e) {
            try {
                string startupMessage = ResourceStrings.ro(-80908774);
                global::Utility.Logger.Logger.LogMessage(startupMessage);
                if (global::System.Linq.Enumerable.Count(e.Args) != 0) {
                    if ((e.Args[0].Equals(ResourceStrings.ro(-80908767)))) {
                            // dcw runs only for a freshly created monitor, so an existing monitor
                            // is not started again.
                            if ((Monitor == null)) {
                                Monitor = new LockdownMonitor();
                                Monitor.dcw();
                        }
                        // Taskbar and session-restriction setup run before the window is created.
                        HideTaskbarIfDisabled();
                        ApplySessionRestrictions();
                                // bjj runs only for logoff or shutdown. Cancel is left untouched,
                                // so the session still ends.
                                this.SessionEnding += new global::System.Windows.SessionEndingCancelEventHandler((object endingSender, global::System.Windows.SessionEndingCancelEventArgs endingArgs) => {
                                    if (endingArgs.ReasonSessionEnding == global::System.Windows.ReasonSessionEnding.Logoff || endingArgs.ReasonSessionEnding == global::System.Windows.ReasonSessionEnding.Shutdown) {
                                        SessionHandler.bjj();
                                    }
                                });
                        // Logs the message and stack trace but leaves Handled false, so WPF's
                        // default handling of the exception still follows.
                        this.Dispatcher.UnhandledException += new global::System.Windows.Threading.DispatcherUnhandledExceptionEventHandler((object errorSender, global::System.Windows.Threading.DispatcherUnhandledExceptionEventArgs errorArgs) => {
                            global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80909035) + errorArgs.Exception.Message);
                            global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80908994) + errorArgs.Exception.StackTrace);
                        });
                        // The window binds to a ShellLauncher built from the same rootModel.
                        ShellLauncher shellLauncher = new ShellLauncher(this.rootModel);
                            MainWindow appWnd = new MainWindow() {
                                        DataContext = shellLauncher
                                    };
                                    // EnsureHandle creates the native handle before Show, so fsu
                                    // and bus receive a valid handle before the window appears.
                                    global::System.IntPtr windowHandle = new global::System.Windows.Interop.WindowInteropHelper(appWnd).EnsureHandle();
                                    appWnd.fsu(windowHandle);
                            shellLauncher.bus(windowHandle);
                                    appWnd.Show();
                            // Runs only after the window is shown; the browser registry helper is
                            // then called with false.
                            LayoutService.ekz();
                            global::Utility.Utils.SetBrowserRegistry(false, ResourceStrings.ro(-80908747));
                            } else if ((e.Args[0].Equals(ResourceStrings.ro(-80908736)) && e.Args.Length == 2)) {
                                    string encodedfile = e.Args[1];
                                    string settingsstr = ScriptRunner.bmh(rootModel, encodedfile);
                                    // Win32 AttachConsole with -1 attaches to the parent process's
                                    // console, so Console.WriteLine reaches the calling shell from
                                    // this windowed process. Shutdown(0) then exits with code 0.
                                    global::Utility.Common.Win32.AttachConsole(-1);
                                    global::System.Console.WriteLine(settingsstr);
                                    Shutdown(0);
                            } else if ((e.Args[0].Equals(ResourceStrings.ro(-80908718)) && e.Args.Length == 3)) {
                                    // The two remaining arguments go to ScriptRunner.bmg with the
                                    // model. LayoutService.ekp is then called with the model, an
                                    // empty string and false before the result is printed.
                                    string localCustomString = ScriptRunner.bmg(rootModel, e.Args[1], e.Args[2]);
                                    LayoutService.ekp(rootModel, string.Empty, false);
                                    global::Utility.Common.Win32.AttachConsole(-1);
                                    global::System.Console.WriteLine(localCustomString);
                                    Shutdown(0);
                            } else if ((e.Args[0].Equals(ResourceStrings.ro(-80908674)))) {
                                object getvalueArgs = null;
                                object coverentriesArgs = null;
                                object skippasswordArgs = null;
                        // Opens the same subkey id that IsShellEnabled checks and reads three
                        // values. A missing value leaves its variable null.
                        using (global::Microsoft.Win32.RegistryKey RDPRegisterry = global::Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceStrings.ro(-80908373), true)) {
                            if (RDPRegisterry != null) {
                                object getvaluereg = RDPRegisterry.GetValue(ResourceStrings.ro(-80908665));
                                if (getvaluereg != null) {
                                    getvalueArgs = getvaluereg;
                                }
                                        object coverentriesreg = RDPRegisterry.GetValue(ResourceStrings.ro(-80908628));
                                        if (coverentriesreg != null) {
                                            coverentriesArgs = coverentriesreg;
                                        }
                                object skippasswordreg = RDPRegisterry.GetValue(ResourceStrings.ro(-80908633));
                                if (skippasswordreg != null) {
                                    skippasswordArgs = skippasswordreg;
                                }
                                RDPRegisterry.Close();
                                // Provisioning needs a non-empty first value and the other two
                                // present. Example: a first value of "" skips it; with all three
                                // present, bdk gets their string forms plus true.
                                if ((getvalueArgs != null && getvalueArgs.ToString() != string.Empty && coverentriesArgs != null && skippasswordArgs != null)) {
                                            ProvisioningService provisioningService = new ProvisioningService(rootModel);
                                            provisioningService.bdk(getvalueArgs.ToString(), coverentriesArgs.ToString(), skippasswordArgs.ToString(), true);
                                        }
                                    }
                                }
                                // Called whether or not provisioning ran or the key existed.
                                Shutdown(0);
                            }
                        } else {
                    global::System.Windows.MessageBox.Show(ResourceStrings.ro(-80908620), ResourceStrings.ro(-80908545), global::System.Windows.MessageBoxButton.OK, global::System.Windows.MessageBoxImage.Hand);
                    global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80909042));
                    global::System.Windows.Application.Current.Shutdown();
                }
                // Reached after every branch, including those that called Shutdown, because
                // Shutdown returns to this handler. A first argument that matches no branch also
                // ends here, with no window and no shutdown call from this method.
                global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80909042));
            } catch (global::System.Exception ex) {
                // Logs both the trace and the message, then resets rootModel to defaults. No
                // window is created and the app is not shut down here.
                global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80908406) + ex.StackTrace);
                global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80908406) + ex.Message);
                rootModel = new global::SureLockWin8.Model.RootModel(true);
            }
        }

        /// <summary>
        /// Same logic as the SessionEnding lambda in OnAppStartup: bjj runs only on logoff or
        /// shutdown, and Cancel is not set.
        /// </summary>
        private void OnSessionEnding(object sender, global::System.Windows.SessionEndingCancelEventArgs e) {
            if (e.ReasonSessionEnding == global::System.Windows.ReasonSessionEnding.Logoff || e.ReasonSessionEnding == global::System.Windows.ReasonSessionEnding.Shutdown) {
                SessionHandler.bjj();
            }
        }

        /// <summary>
        /// Logs the exception message and stack trace with the same prefixes as the startup lambda,
        /// and does not set Handled.
        /// </summary>
        private void OnDispatcherUnhandledException(object sender, global::System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
            global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80909035) + e.Exception.Message);
            global::Utility.Logger.Logger.LogMessage(ResourceStrings.ro(-80908994) + e.Exception.StackTrace);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void LoadComponentOnce() {
            // Returns early after the first call so the markup is not loaded twice.
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            global::System.Uri resourceLocater = new global::System.Uri(ResourceStrings.ro(-80908982), global::System.UriKind.Relative);
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.STAThreadAttribute()]
        public static void Main() {
            // Order matters: the constructor loads settings and subscribes to Startup,
            // LoadComponentOnce loads the markup, and Run starts the dispatcher and raises
            // Startup. WPF requires the STAThread attribute above.
            MainApplication app = new MainApplication();
            app.LoadComponentOnce();
            app.Run();
        }
    }

    /// <summary>
    /// Maps an integer id to display text: 0 and 1 each get their own resource text, and any other
    /// id gives an empty string.
    /// </summary>
    [global::System.Windows.Data.ValueConversionAttribute(typeof(int), typeof(string))]
    internal sealed class IdToTextConverter : global::System.Windows.Data.IValueConverter {
        public object Convert(object value, global::System.Type targetType, object parameter, global::System.Globalization.CultureInfo culture) {
            // Unboxes directly, so a null or non-int value throws instead of giving empty text.
            int id = (int)value;
            string retString = string.Empty;
                if (id == 0) {
                retString = ResourceStrings.ro(-80907021);
                } else if (id == 1) {
                retString = ResourceStrings.ro(-80907517);
            } else {
                retString = string.Empty;
            }
            return retString;
        }

        /// <summary>
        /// Does not reverse Convert; it parses numeric text. For example, "1" becomes boxed 1,
        /// while "abc", null or a non-string value gives DependencyProperty.UnsetValue, which WPF
        /// treats as no value.
        /// </summary>
        public object ConvertBack(object value, global::System.Type targetType, object parameter, global::System.Globalization.CultureInfo culture) {
            object appID = value;
            int result;
            if (int.TryParse(appID as string, out result)) {
                int appIDValue = result;
                object retAppID = appIDValue;
                return retAppID;
            } else {
                return global::System.Windows.DependencyProperty.UnsetValue;
            }
        }
    }

    /// <summary>
    /// Settings Template Selector
    /// </summary>
    public sealed class SettingsTemplateSelector : global::System.Windows.Controls.DataTemplateSelector {
        /// <summary>
        /// Settings items always get one fixed key and, as a side effect, have UseSmallIcons copied
        /// from the settings model when one exists. Other items choose one of four keys by
        /// UseWideIcons and UseSmallIcons; for example, wide and small gives the first key. With no
        /// settings model the key is empty.
        /// </summary>
        private string GetTemplateKey(object e, global::Utility.Model.SureLockSettingsModel x) {
            string template = string.Empty;
            if (e is global::SureLockWin8.Model.ApplicationSettingsModel) {
                if (x != null) {
                    (e as global::SureLockWin8.Model.ApplicationSettingsModel).UseSmallIcons = x.UseSmallIcons;
                }
                template = ResourceStrings.ro(-80917754);
            } else if (x != null) {
                if (x.UseWideIcons) {
                    template = x.UseSmallIcons ? ResourceStrings.ro(-80917710) : ResourceStrings.ro(-80917717);
                } else {
                    template = x.UseSmallIcons ? ResourceStrings.ro(-80917636) : ResourceStrings.ro(-80917674);
                }
            }
            return template;
        }
        
        /// <summary>
        /// Takes the settings model from the DataContext of the host returned by ShellContext.eyf,
        /// not from the container. Returns null when there is no host or the key is blank.
        /// FindResource searches upward from the container and throws if the key is missing.
        /// </summary>
        public override global::System.Windows.DataTemplate SelectTemplate(object item, global::System.Windows.DependencyObject container) {
            global::System.Windows.FrameworkElement element = container as global::System.Windows.FrameworkElement;
            global::System.Windows.DataTemplate dataTemplate = null;            
            
                    SelectorHost selectorHost = global::App.ShellContext.eyf();
                    if (selectorHost != null) {
                    ItemContext itemContext = selectorHost.DataContext as ItemContext;
                    global::Utility.Model.SureLockSettingsModel model = null;
                    if (itemContext != null) {
                        // cdh is dereferenced without a null check, so every ItemContext here must
                        // carry it.
                        model = itemContext.cdh.ssModel;
                                        
                    }
                    string values = GetTemplateKey(item, model);
                    if (!string.IsNullOrWhiteSpace(values)) {
                        dataTemplate = element.FindResource(values) as global::System.Windows.DataTemplate;
                    }
            }
            return dataTemplate;
        }
    }
}

namespace App {
    
    
    /// <summary>
    /// The AppList, HeaderGrid, FooterGrid and ToolbarGrid fields are assigned by Connect when the
    /// markup loads.
    /// </summary>
    public sealed class ApplicationListControl : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        
        internal global::System.Windows.Controls.ListView AppList;
        
        internal global::System.Windows.Controls.Grid HeaderGrid;
        
        internal global::System.Windows.Controls.Grid FooterGrid;
        
        internal global::System.Windows.Controls.Grid ToolbarGrid;

        private bool _contentLoaded;

        public ApplicationListControl() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Clears the selection on every change, so the list never keeps a selected item.
        /// UnselectAll raises SelectionChanged again, which then finds nothing left to clear.
        /// </summary>
        private void AppList_SelectionChanged(object sender, global::System.Windows.Controls.SelectionChangedEventArgs e) {
            AppList.UnselectAll();
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            global::System.Uri resourceLocater = new global::System.Uri(ResourceStrings.ro(-80893720), global::System.UriKind.Relative);
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal global::System.Delegate CreateEventHandler(global::System.Type delegateType, string handler) {
            // Creates a delegate of the given type, bound to this instance's method named by
            // handler, for events that the markup wires by name.
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            // Each connection id binds one named element, and id 1 also hooks SelectionChanged.
            // Any other id falls through and only marks the content as loaded.
            switch (connectionId) {
            case 1:
                this.AppList = ((global::System.Windows.Controls.ListView)(target));
                this.AppList.SelectionChanged += new global::System.Windows.Controls.SelectionChangedEventHandler(this.AppList_SelectionChanged);
                return;
            case 2:
                this.HeaderGrid = ((global::System.Windows.Controls.Grid)(target));
                return;
            case 3:
                this.FooterGrid = ((global::System.Windows.Controls.Grid)(target));
                return;
            case 4:
                this.ToolbarGrid = ((global::System.Windows.Controls.Grid)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
