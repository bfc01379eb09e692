 namespace App.Views { using System; using System.Linq; using System.Windows; using System.Windows.Controls; using System.Windows.Markup; using System.Windows.Data;using SureLockWin8.Model;using Utility;using Utility.Logger;using System.Windows.Input;public sealed class InputWindow : CenteredWindowBase, IComponentConnector {internal TextBox InputBox;private bool contentLoaded;public InputWindow(){InitializeComponent();InputBox.Focus();}
[System.Diagnostics.DebuggerNonUserCode]
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
public void InitializeComponent() {
if (this.contentLoaded) {
return;
}
this.contentLoaded = true;
System.Uri resourceLocater = new System.Uri(ResourceStrings.si(-1059226767), System.UriKind.Relative);
System.Windows.Application.LoadComponent(this, resourceLocater);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {

switch (connectionId)
{
case 1:
this.InputBox = ((System.Windows.Controls.TextBox)(target));
return;
}
this.contentLoaded = true;
}

[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
internal System.Delegate ResolveHandler(System.Type delegateType, string handler) {
return System.Delegate.CreateDelegate(delegateType, this, handler);
}}public sealed class EnumMatchConverter : System.Windows.Data.IValueConverter {public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
string enumName = parameter as string;
if (enumName == null) {
return DependencyProperty.UnsetValue;
}
if (System.Enum.IsDefined(value.GetType(), value) == false) {
return DependencyProperty.UnsetValue;
}
return System.Enum.Parse(value.GetType(), enumName).Equals(value);
}

public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
string enumName = parameter as string;
bool isChecked = (bool)value;
if (enumName != null && isChecked) {
return System.Enum.Parse(targetType, enumName);
}
object result;
try {
result = System.Enum.Parse(targetType, ResourceStrings.si(-1059236987));
}
catch (System.Exception) {
result = DependencyProperty.UnsetValue;
}
return result;
}
}public sealed class ItemListControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {internal System.Windows.Controls.ListView ItemsList;private bool contentLoaded;public ItemListControl(){InitializeComponent();}
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
public void InitializeComponent() {
if (this.contentLoaded) {
return;
}
this.contentLoaded = true;
System.Uri resourceLocater = new System.Uri(ResourceStrings.si(-1059223652), System.UriKind.Relative);
System.Windows.Application.LoadComponent(this, resourceLocater);
}

private void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
this.ItemsList.UnselectAll();
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {

switch (connectionId)
{
case 1:
this.ItemsList = ((System.Windows.Controls.ListView)(target));
this.ItemsList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OnSelectionChanged);
return;
}
this.contentLoaded = true;
}
}public sealed class PasswordEntryControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {internal Grid RootGrid;internal TextBlock HeaderText;internal TextBlock MessageText;internal PasswordBox PasswordInput;internal Button OkButton;internal Button CancelButton;private bool contentLoaded;public PasswordEntryControl(){InitializeComponent();}
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
public void InitializeComponent() {
if (this.contentLoaded) {
return;
}
this.contentLoaded = true;
System.Uri resourceLocater = new System.Uri(ResourceStrings.si(-1059223850), System.UriKind.Relative);
System.Windows.Application.LoadComponent(this, resourceLocater);
}
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
internal System.Delegate ResolveHandler(System.Type delegateType, string handler) {
return System.Delegate.CreateDelegate(delegateType, this, handler);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {

switch (connectionId)
{
case 1:
this.RootGrid = ((System.Windows.Controls.Grid)(target));
return;
case 2:
this.HeaderText = ((System.Windows.Controls.TextBlock)(target));
return;
case 3:
this.MessageText = ((System.Windows.Controls.TextBlock)(target));
return;
case 4:
this.PasswordInput = ((System.Windows.Controls.PasswordBox)(target));
return;
case 5:
this.OkButton = ((System.Windows.Controls.Button)(target));
return;
case 6:
this.CancelButton = ((System.Windows.Controls.Button)(target));
return;
}
this.contentLoaded = true;
}
}public sealed class TextBoxFocusControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {internal System.Windows.Controls.TextBox PrimaryTextBox;internal System.Windows.Controls.TextBox SecondaryTextBox;private bool contentLoaded;public TextBoxFocusControl(){InitializeComponent();this.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(OnIsVisibleChanged);}
private void OnIsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
if (this.Visibility == System.Windows.Visibility.Visible) {
if (this.PrimaryTextBox.Visibility == System.Windows.Visibility.Visible) {
FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.PrimaryTextBox), this.PrimaryTextBox);
this.PrimaryTextBox.CaretIndex = this.PrimaryTextBox.Text.Length;
}
if (this.SecondaryTextBox.Visibility == Visibility.Visible) {
FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.SecondaryTextBox), this.SecondaryTextBox);
this.SecondaryTextBox.CaretIndex = this.SecondaryTextBox.Text.Length;
}
}
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
public void InitializeComponent() {
if (this.contentLoaded) {
return;
}
this.contentLoaded = true;
System.Uri resourceLocater = new System.Uri(ResourceStrings.si(-1059221974), System.UriKind.Relative);
System.Windows.Application.LoadComponent(this, resourceLocater);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {

switch (connectionId)
{
case 1:
this.PrimaryTextBox = ((System.Windows.Controls.TextBox)(target));
return;
case 2:
this.SecondaryTextBox = ((System.Windows.Controls.TextBox)(target));
return;
}
this.contentLoaded = true;
}
}public sealed class ShellApplication : Application {private RootModel rootModel;private string settingsPath;public static SessionMonitor SharedService;private bool contentLoaded;public ShellApplication(){Logger.LogMessage(ResourceStrings.si(-1059238004));if (IsRegistryFlagSet() == true) {StartupChecker.dsp();}settingsPath = AppSettings.fkd(String.Empty);
string content = String.Empty;
try {
if (!string.IsNullOrEmpty(this.settingsPath) && System.IO.File.Exists(this.settingsPath)) {
content = System.IO.File.ReadAllText(this.settingsPath);
}
if (!string.IsNullOrEmpty(content)) {
rootModel = ModelLoader.dwr(this.settingsPath);
}
else {
rootModel = new RootModel(true);
}
}
catch (System.Exception ex) {
Logger.LogMessage(ResourceStrings.si(-1059238019) + ex.StackTrace);
rootModel = new RootModel(true);
}
Logger.LogMessage(ResourceStrings.si(-1059238045));
Startup += new System.Windows.StartupEventHandler(OnStartup);
}

private void TaskbarManagement() {
if (!rootModel.ssModel.EnableTaskbar) {
DisplayHelper.egm();
}
}

public static bool IsRegistryFlagSet() {
object value = null;
bool isSet = false;
using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceStrings.si(-1059238052), true)) {
if (key != null) {
value = key.GetValue(ResourceStrings.si(-1059238084));
if (value != null) {
if (value.ToString().Equals(ResourceStrings.si(-1059238103))) {
isSet = true;
}
}
key.Close();
}
}
return isSet;
}

private void ShellTerminationManagement() {
Microsoft.Win32.RegistryKey shellKey = null;
DisplaySettings settings = null;
try {
Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceStrings.si(-1059238111), true);
if (key != null) {
shellKey = key;
DisplaySettings current = SessionManager.emq();
if (current != null) {
settings = current;
shellKey.SetValue(ResourceStrings.si(-1059238143), settings.bte(), Microsoft.Win32.RegistryValueKind.DWord);
shellKey.SetValue(ResourceStrings.si(-1059238157), settings.btc(), Microsoft.Win32.RegistryValueKind.DWord);
}
shellKey.Close();
}
}
catch (Exception ex) {
Logger.LogException(ex);
}
}

private void OnStartup(object sender, System.Windows.StartupEventArgs e) {
try {
String writelinetext = ResourceStrings.si(-1059238163);
Logger.LogMessage(writelinetext);
if (e.Args.Count() > 0) {
if (e.Args[0].Equals(ResourceStrings.si(-1059238186))) {
if (SharedService == null) {
SharedService = new SessionMonitor();
SharedService.duy();
}
TaskbarManagement();
ShellTerminationManagement();
Application.Current.SessionEnding += (s, args) => {
if (args.ReasonSessionEnding == ReasonSessionEnding.Logoff || args.ReasonSessionEnding == System.Windows.ReasonSessionEnding.Shutdown) {
SessionManager.emt();
}
};
Application.Current.Dispatcher.UnhandledException += OnDispatcherUnhandledException;
MainViewModel viewModel = new MainViewModel(rootModel);
MainWindow window = new MainWindow { DataContext = viewModel };
System.IntPtr handle = new System.Windows.Interop.WindowInteropHelper(window).EnsureHandle();
window.InitializeShellHook(handle);
viewModel.yl(handle);
window.Show();
AppSettings.fkm();
Utils.SetBrowserRegistry(false, ResourceStrings.si(-1059238206));
}
else if (e.Args[0].Equals(ResourceStrings.si(-1059238217)) && e.Args.Length == 2) {
string result = CommandLineHandler.fmw(rootModel, e.Args[1]);
Utility.Common.Win32.AttachConsole(-1);
System.Console.WriteLine(result);
Shutdown(0);
}
else if (e.Args[0].Equals(ResourceStrings.si(-1059238235)) && e.Args.Length == 3) {
string result = CommandLineHandler.fmv(rootModel, e.Args[1], e.Args[2]);
AppSettings.fkc(rootModel, string.Empty, false);
Utility.Common.Win32.AttachConsole(-1);
System.Console.WriteLine(result);
Shutdown(0);
}
else if (e.Args[0].Equals(ResourceStrings.si(-1059238263))) {
using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ResourceStrings.si(-1059238052), true)) {
if (regKey != null) {
object path = regKey.GetValue(ResourceStrings.si(-1059238288));
object machineId = regKey.GetValue(ResourceStrings.si(-1059238309));
object value = regKey.GetValue(ResourceStrings.si(-1059238320));
regKey.Close();
if (path != null && path.ToString() != string.Empty && machineId != null && value != null) {
CredentialSaver saver = new CredentialSaver(rootModel);
saver.ejr(path.ToString(), machineId.ToString(), value.ToString(), true);
}
}
}
Shutdown(0);
}
}
else {
MessageBox.Show(ResourceStrings.si(-1059238333), ResourceStrings.si(-1059238392), MessageBoxButton.OK, MessageBoxImage.Hand);
Logger.LogMessage(ResourceStrings.si(-1059238407));
Application.Current.Shutdown();
}
Logger.LogMessage(ResourceStrings.si(-1059238407));}
catch (System.Exception ex){
Logger.LogMessage(ResourceStrings.si(-1059238019) + ex.StackTrace);
Logger.LogMessage(ResourceStrings.si(-1059238019) + ex.Message);
rootModel = new RootModel(true);
}
}

private void OnSessionEnding(object sender, System.Windows.SessionEndingCancelEventArgs e) {
if (e.ReasonSessionEnding == ReasonSessionEnding.Logoff || e.ReasonSessionEnding == ReasonSessionEnding.Shutdown) {
SessionManager.emt();
}
}

private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
Logger.LogMessage(ResourceStrings.si(-1059238430) + e.Exception.Message);
Logger.LogMessage(ResourceStrings.si(-1059238455) + e.Exception.StackTrace);
}

[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
public void InitializeApp() {
if (this.contentLoaded) {
return;
}
this.contentLoaded = true;
System.Uri resourceLocater = new System.Uri(ResourceStrings.si(-1059238467), System.UriKind.Relative);
System.Windows.Application.LoadComponent(this, resourceLocater);
}
[System.STAThreadAttribute()]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
public static void Main() {ShellApplication app = new ShellApplication();app.InitializeApp();app.Run();}}public sealed class PasswordChangeControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {internal System.Windows.Controls.Grid ContentGrid;internal System.Windows.Controls.TextBlock StatusText;internal System.Windows.Controls.PasswordBox CurrentPasswordBox;internal System.Windows.Controls.PasswordBox NewPasswordBox;internal System.Windows.Controls.PasswordBox ConfirmPasswordBox;internal System.Windows.Controls.Button SaveButton;internal System.Windows.Controls.Button CloseButton;private bool contentLoaded;public PasswordChangeControl(){InitializeComponent();this.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler((object sender, System.Windows.DependencyPropertyChangedEventArgs e) => {if (this.Visibility == System.Windows.Visibility.Visible) {FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.CurrentPasswordBox), this.CurrentPasswordBox);}});}
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
public void InitializeComponent() {
if (this.contentLoaded) {
return;
}
this.contentLoaded = true;
System.Uri resourceLocater = new System.Uri(ResourceStrings.si(-1059221699), System.UriKind.Relative);
System.Windows.Application.LoadComponent(this, resourceLocater);
}
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
internal System.Delegate ResolveHandler(System.Type delegateType, string handler) {
return System.Delegate.CreateDelegate(delegateType, this, handler);
}
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {

switch (connectionId)
{
case 1:
this.ContentGrid = ((System.Windows.Controls.Grid)(target));
return;
case 2:
this.StatusText = ((System.Windows.Controls.TextBlock)(target));
return;
case 3:
this.CurrentPasswordBox = ((System.Windows.Controls.PasswordBox)(target));
return;
case 4:
this.NewPasswordBox = ((System.Windows.Controls.PasswordBox)(target));
return;
case 5:
this.ConfirmPasswordBox = ((System.Windows.Controls.PasswordBox)(target));
return;
case 6:
this.SaveButton = ((System.Windows.Controls.Button)(target));
return;
case 7:
this.CloseButton = ((System.Windows.Controls.Button)(target));
return;
}
this.contentLoaded = true;
}
}public sealed class ResultListControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {internal System.Windows.Controls.ListView ResultList;internal System.Windows.Controls.Grid LeftPanel;internal System.Windows.Controls.Grid RightPanel;private bool contentLoaded;public ResultListControl(){InitializeComponent();}
private void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
this.ResultList.UnselectAll();
}
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
public void InitializeComponent() {
if (this.contentLoaded) {
return;
}
this.contentLoaded = true;
System.Uri resourceLocater = new System.Uri(ResourceStrings.si(-1059224401), System.UriKind.Relative);
System.Windows.Application.LoadComponent(this, resourceLocater);
}
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
internal System.Delegate ResolveHandler(System.Type delegateType, string handler) {
return System.Delegate.CreateDelegate(delegateType, this, handler);
}
[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {

switch (connectionId)
{
case 1:
this.ResultList = ((System.Windows.Controls.ListView)(target));
this.ResultList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OnSelectionChanged);
return;
case 2:
this.LeftPanel = ((System.Windows.Controls.Grid)(target));
return;
case 3:
this.RightPanel = ((System.Windows.Controls.Grid)(target));
return;
}
this.contentLoaded = true;
}
}}
