/*
 * Picks each item's DataTemplate by resource key. SelectTemplate reads the settings from the shell
 * window's ShellViewModel, Get turns the item and those settings into a key, and the key is then
 * looked up from the container's resources. Settings items always get the description template.
 * Every other item gets one of four tile templates, chosen from the wide and small icon flags.
 */
using System.Windows;
using System.Windows.Controls;
using SureLockWin8.Model;
using Utility.Model;

namespace KioskShell
{
    public sealed class IconTemplateSelector : DataTemplateSelector
    {
        private string Get(object item, SureLockSettingsModel rt)
        { 
          string returnValue = string.Empty;
            if (item is ApplicationSettingsModel)
            {
                // Copies the shell's small-icon flag onto the item while its template is chosen,
                // so settings entries follow the current icon size.
                if (rt != null)
                    ((ApplicationSettingsModel)item).UseSmallIcons = rt.UseSmallIcons;
                returnValue = "SettingsDescription";
            }
            else if (rt != null)
            {
                // The two flags give four keys; for example, wide on and small off gives
                // "TileWideDataTemplate".
                if (rt.UseWideIcons)
                    returnValue = rt.UseSmallIcons ? "TileWideSmallDataTemplate" : "TileWideDataTemplate";
                else
                    returnValue = rt.UseSmallIcons ? "TileSmallDataTemplate" : "TileDataTemplate";
            }
            return returnValue;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var frameworkElement = container as FrameworkElement;

            var dataTemplate = default(DataTemplate);

            // With no shell window, nothing is looked up and null is returned.
            MainWindow window = DisplayManager.GetShellRoot();
            if (window != null)
            {
                ShellViewModel bllRoot = window.DataContext as ShellViewModel;
                SureLockSettingsModel settings = null;
                if (bllRoot != null)
                {
                    settings = bllRoot.bll.ssModel;
                }

                string dataTemplateId = Get(item, settings);
                // A non-settings item with no settings leaves the key empty, so no resource lookup
                // runs and null is returned.
                if (!string.IsNullOrWhiteSpace(dataTemplateId))
                {
                    dataTemplate = frameworkElement.FindResource(dataTemplateId) as DataTemplate;
                }
            }

            return dataTemplate;
        }
    }
}
