using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// One row of claim information: the label in column 0 takes the free width, the value in
    /// column 1 keeps its own.
    /// </summary>
    public class ClaimDetailsInfoRow : Grid
    {
        public ClaimDetailsInfoRow()
        {
            ColumnSpacing = 10;
            RowSpacing = 0;
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        }
    }
}
