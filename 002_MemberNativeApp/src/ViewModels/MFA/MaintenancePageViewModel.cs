/*
 * Backs a maintenance-mode page whose refresh command reloads app content, then leaves for the
 * login page once maintenance mode is off. IsBusy is true for the whole refresh and reset even on
 * failure, and exceptions from either step go to the error handler service.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Member.NativeApp.Views;
using Xamarin.Forms;

namespace Member.NativeApp.ViewModels.MFA
{
    public class MaintenancePageViewModel : BaseViewModel
    {
        ICommand refreshCommand;
        public MaintenancePageViewModel()
        {
            RefreshCommand = new RelayCommand(async () => await DoRefreshCommand());
        }
        public ICommand RefreshCommand
        {
            get { return refreshCommand; }
            set
            {
                if (Equals(refreshCommand, value)) return;
                refreshCommand = value;
                OnPropertyChanged();
            }
        }

        async Task DoRefreshCommand()
        {
            try
            {
                IsBusy = true;

                await App.RefreshContent();
                // Runs only after the content reload finishes, so the maintenance flag it reads
                // comes from refreshed data.
                await CheckCurrentAppState();
            }
            catch (Exception exc)
            {
                ErrorHandlerService.ShowExceptionStackTrace(exc);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task CheckCurrentAppState()
        {
            //force restart
            try
            {
                if (!ContentProvider.Current.Datasources.IsMaintenanceMode)
                {
                   
                        // If the stack's root is already a LoginPage, popping to root reveals it;
                        // otherwise a new LoginPage is pushed.
                        if (Application.Current.MainPage.Navigation.NavigationStack != null && Application.Current.MainPage.Navigation.NavigationStack[0] is LoginPage)
                            await Application.Current.MainPage.Navigation.PopToRootAsync();
                        else
                            await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false,true));		  
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
    }
}
