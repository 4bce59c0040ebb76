/*
 * Backs the home screen with two commands that each open a separate flow: treatment costs through
 * NavigationHelper followed by analytics, and gym reimbursement by pushing a page on the main
 * page's navigation stack. Each command catches any exception from its navigation, but the two
 * report failures differently.
 */
using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Xamarin.Forms;
using System;
using Member.NativeApp.Views;
using System.Threading.Tasks;
using Element = Xamarin.Forms.Element;
using Member.NativeApp.Helpers;

namespace Member.NativeApp.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        private readonly INavigation navigation;
        private RelayCommand openTreatmentNavigatorCommand;
        private RelayCommand openGymReimbursementCommand;

        public HomeViewModel(INavigation navigation)
        {
            this.navigation = navigation;
            // The lambdas defer navigation until each command executes.
            OpenTreatmentNavigatorCommand = new RelayCommand(async () => await OpenTreatmentNavigatorAsync());
            OpenGymReimbursementCommand = new RelayCommand(async () => await OpenGymReimbursementAsync());
        }

        #region Properties
        public RelayCommand OpenTreatmentNavigatorCommand
        {
            get => openTreatmentNavigatorCommand;
            set
            {
                // Assigning an equal command returns early, so bindings are only notified on a
                // real change.
                if (Equals(openTreatmentNavigatorCommand, value))
                {
                    return;
                }

                openTreatmentNavigatorCommand = value;
                OnPropertyChanged(nameof(OpenTreatmentNavigatorCommand));
            }
        }
        public RelayCommand OpenGymReimbursementCommand
        {
            get => openGymReimbursementCommand;
            set
            {
                if (Equals(openGymReimbursementCommand, value))
                {
                    return;
                }

                openGymReimbursementCommand = value;
                OnPropertyChanged(nameof(OpenGymReimbursementCommand));
            }
        }
        #endregion

        #region Behaviors
        private async Task OpenTreatmentNavigatorAsync()
        {
            try
            {
                // Analytics are logged only after the redirect completes; if it throws, neither
                // the screen view nor the event is recorded.
                await NavigationHelper.RedirectToPage(typeof(TreatmentCostSelectPage));

                AnalyticProvider.Current.LogScreenView("MedicalCostHome");
                AnalyticProvider.Current.LogEvent("medical_cost_home");
            }
            catch (Exception e)
            {
                // Failures here are only written to the console, unlike the gym flow, which hands
                // them to ErrorHandlerService.
                Console.WriteLine(e);
            }
        }

        private async Task OpenGymReimbursementAsync()
        {
            try
            {
                // Pushes onto whatever navigation stack Application.Current.MainPage holds when
                // the command runs.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new GymReimbursementInstructPage());
            }
            catch (Exception e)
            {
                ErrorHandlerService.ShowExceptionStackTrace(e, null);
            }
        }
        #endregion
    }
}
