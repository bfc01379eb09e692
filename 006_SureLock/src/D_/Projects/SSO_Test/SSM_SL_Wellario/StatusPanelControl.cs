/*
 * Code-behind for a user control whose only work is loading its markup through InitializeComponent
 * in the constructor.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
namespace Views
{
    public sealed partial class StatusPanelControl : UserControl
	{
		public StatusPanelControl()
		{
			InitializeComponent();
		}
    }
}
