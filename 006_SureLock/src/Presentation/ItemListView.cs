using System.Windows;
using System.Windows.Controls;

namespace Presentation {
	public sealed partial class ItemListView : UserControl {

		public ItemListView() {
			InitializeComponent();
		}

		public void ApplyLayout() {
			RowDefinition row0 = new RowDefinition();
			RowDefinition row1 = new RowDefinition();
			RowDefinition row2 = new RowDefinition();
			RootGrid.RowDefinitions.Clear();
			if (LayoutState.ejt()) {
				row0.Height = new GridLength(83, GridUnitType.Star);
				row1.Height = new GridLength(9, GridUnitType.Star); 
				row2.Height = new GridLength(8, GridUnitType.Star);
				var version = HeaderText;
				var buildLabel = SubheaderText;
				CaptionText.FontSize = BodyText.FontSize = buildLabel.FontSize = version.FontSize = 18;
			} else {
				row0.Height = new GridLength(90, GridUnitType.Star);
				row1.Height = new GridLength(5, GridUnitType.Star); 
				row2.Height = new GridLength(5, GridUnitType.Star); 
				var version = HeaderText;
				var buildLabel = SubheaderText;
				CaptionText.FontSize = BodyText.FontSize = buildLabel.FontSize = version.FontSize = 13;
			}
			RootGrid.RowDefinitions.Add(row0);
			RootGrid.RowDefinitions.Add(row1);
			RootGrid.RowDefinitions.Add(row2);
		}

		private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			ItemsList.UnselectAll();
		}

		private void ListView_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e) {
			e.Handled = true;
		}

	}
}
