using Xamarin.Forms;

namespace Member.NativeApp.Views.Controls
{
    /// <summary>
    /// The grid of a page section: three columns (a side margin, the content, a side margin) and,
    /// when it has a header, a 4-unit coloured bar in row 0 across all columns. Callers add the
    /// content rows (RowDefinitions) and place their content in column 1 (or span 0-2), in row 1
    /// after a header or row 0 without one.
    /// </summary>
    public class SectionTemplate : Grid
    {
        public const int DefaultSideWidth = 10;

        public SectionTemplate() : this(true, DefaultSideWidth)
        {
        }

        public SectionTemplate(int sideWidth) : this(true, sideWidth)
        {
        }

        public SectionTemplate(bool hasHeader) : this(hasHeader, DefaultSideWidth)
        {
        }

        public SectionTemplate(bool hasHeader, int sideWidth)
        {
            HasHeader = hasHeader;
            RowSpacing = 0;
            ColumnSpacing = 0;
            BackgroundColor = Color.White;

            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(sideWidth) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(sideWidth) });

            if (hasHeader)
            {
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(4) });
                var header = new BoxView
                {
                    Color = ControlResources.Get("SectionHeaderColor", Color.FromHex("#0EB085")),
                    HeightRequest = 4
                };
                SetRow(header, 0);
                SetColumn(header, 0);
                SetColumnSpan(header, 3);
                Children.Add(header);
            }
        }

        /// <summary>True when row 0 is the coloured header bar.</summary>
        public bool HasHeader { get; }
    }
}
