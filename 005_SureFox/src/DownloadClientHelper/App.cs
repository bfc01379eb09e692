namespace Browser
{
    public sealed class BrowserLauncherApp : System.Windows.Application, System.Windows.Markup.IComponentConnector
    {
		private bool _contentLoaded;

		/// <summary>
		/// Application Entry Point.
		/// </summary>
		[System.STAThreadAttribute()]
		private static void Main()
		{
			BrowserLauncherApp app = new BrowserLauncherApp();
			System.Windows.Application.Current.Dispatcher.UnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(DispatcherUnhandledException);
			app.Run();
		}


		static void DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			Logger.Log("Unhandled exception: " + e.Exception.Message);
			Logger.Log("Stack trace: " + e.Exception.StackTrace);
		}

		public static string settingsFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + "SureFox.exe";

		/// <summary>
		/// InitializeComponent
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			System.Uri resourceLocater = new System.Uri("/SureFox2Helper;component/DownloadClientHelper/App.xaml", System.UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocater);
		}

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			this._contentLoaded = true;
		}

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
			Logger.Log("OnStartup");
            if (e.Args != null)
            {
				if (e.Args.Length == 2) {
					var item0 = e.Args[0];
					var item1 = e.Args[1];

					// Check SureFox executable file is in the same directory.
					if (System.IO.File.Exists(settingsFilePath))
					{
						ConfigUseCase configUseCase = new ConfigUseCase();
						bool configLoaded = configUseCase.LoadConfig();

						SiteManager siteManager = new SiteManager(configLoaded);
						var model = siteManager.GetBrowserSettingsModel();

						bool useLegacyJS = false;
						if (model != null) {
							// For IE(only)
							useLegacyJS = model.UseLegacyJS;
						}
						Utility.Utils.SetBrowserRegistry(useLegacyJS, "IE");

						if (item1 == "NATIVE") {
							int handle = -1;
							bool result = int.TryParse(item0, out handle);
							if (!string.IsNullOrWhiteSpace(item0) && result)
							{
								// start download immediately
								Logger.Log("Start download immediately");
								MainWindow window = new MainWindow(handle, configLoaded);
								window.ShowDialog();
							}
						}
					}
					else
					{
						Logger.Log("Attempt abort (SureFox.exe missing)");
						System.Windows.MessageBox.Show("Attempt abort (SureFox.exe missing)", "SureFox2Helper", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
					}
				}
            }
			Logger.Log("PostQuitMessage");
			System.Windows.Application.Current.Shutdown();
            base.OnStartup(e);
        }
    }
}
