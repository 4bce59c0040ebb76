/*
 * Fills a bullet list when the view is built, using strings from the shared content provider. Each
 * string becomes a label in a new bullet row that is appended to the container declared in XAML.
 * If the data path is missing, no rows are added.
 */
using Member.NativeApp.Content;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Constants;

namespace Member.NativeApp.Views.Componenets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrescriptionCVSCaremarkView : ContentView
    {
        public PrescriptionCVSCaremarkView()
        {
            // Must run first so that BulletListContainer exists before rows are added to it.
            InitializeComponent();

            // The null-conditional chain skips the whole list when Datasources, the view entry or
            // its list is null.
            if (ContentProvider.Current.Datasources?.CVSCaremarkView?.Bullet_List != null)
            {
                foreach (var bulletText in ContentProvider.Current.Datasources.CVSCaremarkView.Bullet_List)
                {
                    var bulletListItemView = new BulletListItemView();
                    var bulletTextLabel = new Label {Text= bulletText, Margin = new Thickness(0,0,0,4), FontFamily= StyleConstants.DefaultFontFamily("Regular")};
                    // Column 1 is the second column, which puts the text next to the bullet rather
                    // than over it.
                    Grid.SetColumn(bulletTextLabel, 1);
                    bulletListItemView.Children.Add(bulletTextLabel);
                    BulletListContainer.Children.Add(bulletListItemView);
                }
            }
           
        }
    }
}
