/*
 * Backs a fitness instruction screen with two commands. Back pops the current page off the main
 * page's navigation stack, and Next pushes a new GymReimbursementFormPage onto it. Both run
 * asynchronously through RelayCommand wrappers, and any navigation exception is caught and passed
 * to ErrorHandlerService instead of being thrown to the caller.
 */
using Member.NativeApp.Services;
using Member.NativeApp.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.Fitness
{
    public class InstructViewModel : BaseViewModel
    {
        #region - Constructor -

        public InstructViewModel()
        {
            // Each lambda awaits its task, so exceptions from navigation are caught by the try
            // blocks in BackAsync and NextAsync.
            BackCommand = new RelayCommand(async () => await BackAsync());
            NextCommand = new RelayCommand(async () => await NextAsync());
        }

        #endregion

        #region -Command Properties

        RelayCommand backCommand;
        public RelayCommand BackCommand
        {
            get
            {
                return backCommand;
            }
            set
            {
                if (Equals(backCommand, value))
                {
                    return;
                }

                backCommand = value;
                OnPropertyChanged(nameof(BackCommand));
            }
        }

        RelayCommand nextCommand;
        public RelayCommand NextCommand
        {
            get
            {
                return nextCommand;
            }

            set
            {
                if (Equals(nextCommand, value))
                {
                    return;
                }

                nextCommand = value;
                OnPropertyChanged(nameof(NextCommand));
            }
        }
        #endregion
        #region -Private Async Methods -
        private async Task BackAsync()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception e)
            {
                ErrorHandlerService.ShowExceptionStackTrace(e);
            }
        }

        private async Task NextAsync()
        {
            try
            {
                // A fresh form page is built on every call, so pressing Next twice before the
                // first push finishes can stack two instances.
                await Application.Current.MainPage.Navigation.PushAsync(new GymReimbursementFormPage());

            }
            catch (Exception e)
            {
                ErrorHandlerService.ShowExceptionStackTrace(e);
            }
        }
        #endregion
    }
}
