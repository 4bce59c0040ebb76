/*
 * Lays out a narrow 4-unit bullet column beside a star-sized column, which stays empty for content
 * added later.
 */
using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    public class BulletListItemView : Grid
    {
        public BulletListItemView()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4) });
            ColumnDefinitions.Add(new ColumnDefinition());
            Label bullet = new Label { Text = "•" };
            SetColumn(bullet, 0);
            Children.Add(bullet);
        }
    }
}
