/*
 * View model for one card with front and back images and a PDF payload. IsFlipped chooses which
 * image ChoosenImage shows, and HasNoImage reports whether the side being shown has no image.
 * Every setter that can change these derived values also raises notifications for them.
 */
using Member.NativeApp.ViewModels;
using Xamarin.Forms;

namespace Member.NativeApp.Models
{
    public class IdCardItemViewModel : BaseViewModel
    {
        #region Properties

        private ImageSource? frontImage, backImage;
        private string? base64PDF;
        private bool isFlipped;

        public ImageSource FrontImage
        {
            get => frontImage;
            set
            {
                if ( Equals( frontImage, value ) )
                    return;

                frontImage = value;

                // ChoosenImage and HasNoImage both depend on this image, so bindings to them are
                // notified as well, even while the back side is showing.
                OnPropertyChanged( nameof( ChoosenImage ) );
                OnPropertyChanged( nameof( HasNoImage ) );

                OnPropertyChanged();
            }
        }

        public ImageSource? BackImage
        {
            get => backImage;
            set
            {
                if ( Equals( backImage, value ) )
                    return;

                backImage = value;

                OnPropertyChanged( nameof( ChoosenImage ) );
                OnPropertyChanged( nameof( HasNoImage ) );

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// When IsFlipped is false it shows FrontImage; when it is true it shows BackImage.
        /// </summary>
        public ImageSource? ChoosenImage => IsFlipped ? BackImage : FrontImage;

        public string? Base64PDF
        {
            get => base64PDF;
            set
            {
                // string.Equals handles null on both sides, so setting null a second time raises
                // nothing.
                if ( string.Equals( base64PDF, value ) )
                    return;

                base64PDF = value;
                OnPropertyChanged();
            }
        }

        public bool IsFlipped
        {
            get => isFlipped;
            set
            {
                if ( isFlipped == value )
                    return;

                isFlipped = value;
                OnPropertyChanged( nameof( ChoosenImage ) );

                OnPropertyChanged( nameof( HasNoImage ) );
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Checks only the side currently shown: flipped with a null BackImage gives true even when
        /// FrontImage is set.
        /// </summary>
        public bool HasNoImage => !IsFlipped ? FrontImage == null : BackImage == null;
        
        #endregion
    }
}
