/*
 * Holds a card's front image, back image and flipped state for a content view; each property
 * raises a change notification only when its value actually changes. The parameterless constructor
 * delegates with null for both images.
 */
using FreshEssentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.IdCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IdCardCarouselItemView : ContentView
    {
        private bool _isFlipped;

        private ImageSource _frontImage;
        private ImageSource _backImage;


        public IdCardCarouselItemView()
            : this(null, null)
        {
        }

        public IdCardCarouselItemView(ImageSource frontImage, ImageSource backImage)
        {
            // The XAML tree is built before the images are assigned, so their change notifications
            // arrive once that tree exists.
            InitializeComponent();

            FrontImage = frontImage;
            BackImage = backImage;
        }

        public bool IsFlipped
        {
            get { return _isFlipped; }
            set
            {
                // Setting the same value returns early, so no redundant notification is raised.
                if (_isFlipped == value)
                {
                    return;
                }

                _isFlipped = value;
                OnPropertyChanged(nameof(IsFlipped));
            }
        }

        public ImageSource FrontImage
        {
            get { return _frontImage; }
            set
            {
                // The static Equals treats two nulls as equal, so assigning null to a null image,
                // as the parameterless constructor does, raises nothing.
                if (Equals(_frontImage, value))
                {
                    return;
                }

                _frontImage = value;
                OnPropertyChanged(nameof(FrontImage));
            }
        }

        public ImageSource BackImage
        {
            get { return _backImage; }
            set
            {
                // Same rule as FrontImage: only a different image, compared with Equals, triggers
                // a notification.
                if (Equals(_backImage, value))
                {
                    return;
                }

                _backImage = value;
                OnPropertyChanged(nameof(BackImage));
            }
        }
    }
}
