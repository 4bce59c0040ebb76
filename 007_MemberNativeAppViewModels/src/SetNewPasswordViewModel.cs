namespace Member.NativeApp.ViewModels
{
    using System.Windows.Input;

    using Validation;

    /// <summary>
    /// This class represents the reset password page business logic
    /// </summary>
    public class SetNewPasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// The submit command.
        /// </summary>
        private readonly RelayCommand submitCommand;

        /// <summary>
        /// The backing field for NewPassword
        /// </summary>
        private ValidatedInput<string> newPassword;

        /// <summary>
        /// The backing field for ConfirmPassword
        /// </summary>
        private ValidatedInput<string> confirmPassword;

        /// <summary>
        /// The backing field for Status
        /// </summary>
        private int status;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetNewPasswordViewModel" /> class.
        /// </summary>
        /// <param name="submitCommand">The submitCommand</param>
        public SetNewPasswordViewModel(System.Action submitCommand)
        {
            // The submit action comes from the page. This class does not check that NewPassword
            // and ConfirmPassword match.
            this.submitCommand = new RelayCommand(submitCommand);
        }

        /// <summary>
        /// Gets or sets the NewPassword.
        /// </summary>
        public ValidatedInput<string> NewPassword
        {
            get => this.newPassword;
            set
            {
                // Only assigning a new ValidatedInput instance raises a notification for
                // NewPassword.
                if (object.Equals(this.newPassword, value))
                {
                    return;
                }

                this.newPassword = value;
                this.OnPropertyChanged("NewPassword");
            }
        }

        /// <summary>
        /// Gets or sets the ConfirmPassword.
        /// </summary>
        public ValidatedInput<string> ConfirmPassword
        {
            get => this.confirmPassword;
            set
            {
                // The same rule applies to ConfirmPassword: edits inside the existing instance are
                // not reported by this setter.
                if (object.Equals(this.confirmPassword, value))
                {
                    return;
                }

                this.confirmPassword = value;
                this.OnPropertyChanged("ConfirmPassword");
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public int Status
        {
            get => this.status;
            set
            {
                // Status notifies only on an actual change in value.
                if (this.status == value)
                {
                    return;
                }

                this.status = value;
                this.OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Gets the SubmitCommand.
        /// </summary>
        public ICommand SubmitCommand => this.submitCommand;

        public static class FormStatus { public const int Hidden = 0, PasswordInHistory = 1, ServerError = 2, Exception = -1; }
    }
}
