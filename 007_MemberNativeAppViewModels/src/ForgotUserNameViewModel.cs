namespace Member.NativeApp.ViewModels
{
    using System.Windows.Input;

    using Validation;

    /// <summary>
    /// This class represents the forgot username page business logic
    /// </summary>
    public class ForgotUserNameViewModel : BaseViewModel
    {
        /// <summary>
        /// The submit command.
        /// </summary>
        private readonly RelayCommand submitCommand;

        /// <summary>
        /// The backing field for Email
        /// </summary>
        private ValidatedInput<string> email;

        /// <summary>
        /// The backing field for Status
        /// </summary>
        private int status;

        /// <summary>
        /// Initializes a new instance of the <see cref="ForgotUserNameViewModel" /> class.
        /// </summary>
        /// <param name="submitCommand">The submitCommand</param>
        public ForgotUserNameViewModel(System.Action submitCommand)
        {
            // The page supplies the submit action; the Email input is not checked here before it
            // runs.
            this.submitCommand = new RelayCommand(submitCommand);
        }

        /// <summary>
        /// Gets or sets the Email.
        /// </summary>
        public ValidatedInput<string> Email
        {
            get => this.email;
            set
            {
                // Only replacing the whole ValidatedInput raises a notification; edits inside it
                // are not reported by this setter.
                if (object.Equals(this.email, value))
                {
                    return;
                }

                this.email = value;
                this.OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// Gets or sets the status
        /// </summary>
        public int Status
        {
            get => this.status;
            set
            {
                // Setting the status to its current value raises no notification, so a retry that
                // ends in the same status will not trigger the view again.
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
    }
}
