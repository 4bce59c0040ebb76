namespace Member.NativeApp.Views.Componenets.TreatmentCost
{
	using Member.NativeApp.Models;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TreatmentCostResultItemView : ContentView
	{
		public TreatmentCostResultItemView()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Builds one row per specialty: the preferred icon followed by the specialty text.
		/// Returned as a ViewCell, so it only suits a list that expects cells.
		/// </summary>
		private static DataTemplate CreateResultItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var image = new Image()
				{
					Source = ImageSource.FromFile("physiciansPreferredIcon"),
					HeightRequest = 12,
					WidthRequest = 12
				};
				var label = new Label() { FontSize = 16 };
				// The "." path binds the whole item, so each item is shown as its string form.
				label.SetBinding(Label.TextProperty, ".");
				var stackLayout = new StackLayout();
				stackLayout.Orientation = StackOrientation.Horizontal;
				stackLayout.Children.Add(image);
				stackLayout.Children.Add(label);
				return new ViewCell() { View = stackLayout };
			});
		}
	}
}
