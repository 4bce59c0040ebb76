/*
 * Builds a page that lists fitness instruction bullets from the current content. The constructor
 * loads the XAML layout, enables the iOS safe area, and sets a new InstructViewModel as the
 * binding context. It then appends one item view per bullet string to BulletListContainer, in list
 * order.
 */
using Member.NativeApp.Constants;
using Member.NativeApp.Content;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.ViewModels.Fitness;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GymReimbursementInstructPage : MemberBasePage
    {
        public GymReimbursementInstructPage()
        {
            InitializeComponent();
            // Keeps the layout inside the iOS safe area; this setting applies only on iOS.
            On<iOS>().SetUseSafeArea(true);
            BindingContext = new InstructViewModel();

            // The qualifying rules are the content's fitness instruction bullets.
            if (ContentProvider.Current.Datasources?.FitnessInstructions?.Bullet_List != null)
            {
                // A null list leaves the container as the XAML defines it, and an empty list adds
                // nothing.
                foreach (var bulletText in ContentProvider.Current.Datasources.FitnessInstructions.Bullet_List)
                {
                    var bulletListItemView = new BulletListItemView();
                    // The bottom margin of 4 spaces each bullet from the next.
                    var bulletTextLabel = new Label { Text = bulletText, Margin = new Thickness(0, 0, 0, 4), FontFamily = StyleConstants.DefaultFontFamily("Regular") };
                    // Places the label in the item's second column rather than the default column
                    // 0.
                    Grid.SetColumn(bulletTextLabel, 1);
                    bulletListItemView.Children.Add(bulletTextLabel);
                    BulletListContainer.Children.Add(bulletListItemView);
                }
            }
        }
    }
}
