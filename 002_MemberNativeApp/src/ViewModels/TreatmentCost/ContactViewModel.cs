/*
 * Represents one contact entry, a department name with a phone number, and exposes a command that
 * dials that number through the platform dialer. Both strings use ordinal comparison, so a change
 * only in letter case still counts as a change and raises PropertyChanged.
 */
using Member.NativeApp.Services;
using System;
using Xamarin.Essentials;

namespace Member.NativeApp.ViewModels.TreatmentCost
{
    public class ContactViewModel : BaseViewModel
    {
        private string department;
        private string phoneNumber;

        private RelayCommand openPhoneCommand;

        public ContactViewModel(string department, string phone)
        {
            // Values go through the property setters, so PropertyChanged fires for each non-null
            // argument during construction.
            Department = department;
            PhoneNumber = phone;
            OpenPhoneCommand = new RelayCommand(DoOpenPhoneCommand);
        }

        public string Department
        {
            get => department;
            set
            {
                if (string.Equals(department, value, StringComparison.Ordinal))
                {
                    return;
                }

                department = value;
                OnPropertyChanged(nameof(Department));
            }
        }

        public string PhoneNumber
        {
            get => phoneNumber;
            set
            {
                if (string.Equals(phoneNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }

        public RelayCommand OpenPhoneCommand
        {
            get => openPhoneCommand;
            set
            {
                if (Equals(openPhoneCommand, value))
                {
                    return;
                }

                openPhoneCommand = value;
                OnPropertyChanged(nameof(OpenPhoneCommand));
            }
        }

        private void DoOpenPhoneCommand()
        {
            try
            {
                // The event is logged before dialing, so it is recorded even when opening the
                // dialer fails.
                AnalyticProvider.Current.LogEvent("launch_external_phone");
                PhoneDialer.Open(PhoneNumber);
            }
            catch (Exception e)
            {
                // Any failure from PhoneDialer.Open, such as a device without dialing support, is
                // reported through ErrorHandlerService instead of escaping the command.
                ErrorHandlerService.ShowExceptionStackTrace(e, null);
            }
        }
    }
}
