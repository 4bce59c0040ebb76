/*
 * Holds the list of cards and reports whether it is empty or has exactly one card, raising both of
 * those notifications whenever Cards is replaced.
 */
using System.Collections.Generic;
using System.Linq;
using Member.NativeApp.ViewModels;
using Xamarin.Forms;

namespace Member.NativeApp.Models
{
    public class IdCardViewModel : BaseViewModel
    {
        #region Properties

        private IEnumerable<IdCardItemViewModel>? cards;

        public IEnumerable<IdCardItemViewModel>? Cards
        {
            get => cards;
            set
            {
                // For collections that do not override Equals this is a reference check, so
                // changing items inside the same collection raises nothing.
                if ( Equals( cards, value ) )
                    return;

                cards = value;

                OnPropertyChanged( nameof( HasNoCards ) );
                OnPropertyChanged( nameof( HasSingleCard ) );

                OnPropertyChanged();
            }
        }

        public bool HasNoCards => Cards == null || !Cards.Any();
        public bool HasSingleCard => Cards != null && Cards.Count() == 1;
        
        #endregion
    }
}
