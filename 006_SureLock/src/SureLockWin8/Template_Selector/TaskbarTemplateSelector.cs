/*
 * Chooses the XAML DataTemplate for each taskbar list item. SelectTemplate finds the taskbar
 * window through Common.Taskbar and reads the settings model from its view model. It passes that
 * model and the item to GetTemplate, which returns a resource key, and the key is then looked up
 * from the item's container. Application settings items get the pin template, and other items get
 * one of four taskbar templates picked by the wide and small icon flags.
 */
using System.Windows.Controls;
using System.Windows;
using SureLockWin8.ViewModel;
using System;

namespace SureLockWin8.Template_Selector
{
    /// <summary>
    /// Template Selector for Taskbar.
    /// </summary>
    public class TaskbarTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Method to get the name of template to based on type of view
        /// </summary>
        /// <param name="item"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        private string GetTemplate(object item, Utility.Model.SureLockSettingsModel settings)
        {
            string templateName = string.Empty;
            // Application items get the pin template even when settings are null, and their
            // small-icon flag is synced from settings first.
            if (item is Model.ApplicationSettingsModel)
            {
                if (settings != null)
                {
                    (item as Model.ApplicationSettingsModel).UseSmallIcons = settings.UseSmallIcons;
                }
                templateName = "PinApplicationTemplate";
            }
            else if (settings != null)
            {
                if (settings.UseWideIcons)
                {
                    // For example, UseWideIcons true and UseSmallIcons false gives
                    // "WideIconTemplate".
                    templateName = settings.UseSmallIcons ? "WideIconTemplateSmall" : "WideIconTemplate";
                }
                else
                {
                    templateName = settings.UseSmallIcons ? "TaskbarTemplateSmall" : "TaskbarTemplate";
                }
            }
            return templateName;
        }

        /// <summary>
        /// Method to get DataTemplate for ListView items
        /// </summary>
        /// <param name="item">DataContext as Object</param>
        /// <param name="container">UIElement container</param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;
            FrameworkElement feContainer = container as FrameworkElement;
            Views.TaskbarWindow taskbarView = Common.Taskbar.GetTaskbarView() as Views.TaskbarWindow;

            // Without a taskbar window, null is returned for every item.
            if (taskbarView != null)
            {
                TaskbarViewModel viewModel = taskbarView.DataContext as TaskbarViewModel;
                Utility.Model.SureLockSettingsModel tbSettings = null;
                // With no view model, settings stay null, so only application items get a template
                // name.
                if (viewModel != null)
                {
                    tbSettings = viewModel.rootModel.ssModel as Utility.Model.SureLockSettingsModel;
                }                
                string templateName = GetTemplate(item, tbSettings);

                if (!string.IsNullOrWhiteSpace(templateName))
                {
                    // FindResource searches upward from the container's resources and throws if
                    // the key is missing.
                    template = feContainer.FindResource(templateName) as DataTemplate;
                }
            }

            return template;
        }
    }
}
