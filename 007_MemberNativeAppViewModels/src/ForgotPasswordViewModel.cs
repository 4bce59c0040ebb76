namespace Member.NativeApp.ViewModels
{
    using System.Windows.Input;

    using Validation;

    /// <summary>
    /// This class represents the forgot password page business logic
    /// </summary>
    public class ForgotPasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// The submit command.
        /// </summary>
        private readonly RelayCommand submitCommand;

        /// <summary>
        /// The backing field for Username
        /// </summary>
        private ValidatedInput<string> username;

        /// <summary>
        /// The backing field for Status
        /// </summary>
        private int status;

        /// <summary>
        /// Initializes a new instance of the <see cref="ForgotPasswordViewModel" /> class.
        /// </summary>
        /// <param name="submitCommand">The submitCommand</param>
        public ForgotPasswordViewModel(System.Action submitCommand)
        {
            // The submit action comes from the page; this view model only stores it in a
            // RelayCommand.
            this.submitCommand = new RelayCommand(submitCommand);
        }

        /// <summary>
        /// Gets or sets the Username.
        /// </summary>
        public ValidatedInput<string> Username
        {
            get => this.username;
            set
            {
                // A new ValidatedInput instance is needed to raise a notification; changes inside
                // the existing instance are not reported here.
                if (object.Equals(this.username, value))
                {
                    return;
                }

                this.username = value;
                this.OnPropertyChanged("Username");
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
                // Repeated writes of the same status are ignored, so a view reacting to Status
                // sees each change only once.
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
