namespace Member.NativeApp.ViewModels
{
    using System.Windows.Input;

    using Validation;

    /// <summary>
    /// Thie class represents the MFA view model
    /// </summary>
    public class MFAViewModel : BaseViewModel
    {
        /// <summary>
        /// The submit command.
        /// </summary>
        private readonly RelayCommand submitCommand;

        /// <summary>
        /// The backing field for code.
        /// </summary>
        private ValidatedInput<string> code;

        /// <summary>
        ///  The backing field for TryAttemptCount.
        /// </summary>
        private int tryAttemptCount;

        /// <summary>
        /// The backing field for Status.
        /// </summary>
        private int status;

        /// <summary>
        /// Initializes a new instance of the <see cref="MFAViewModel" /> class.
        /// </summary>
        /// <param name="submitCommand">The submitCommand</param>
        public MFAViewModel(System.Action submitCommand)
        {
            // The action runs on submit; TryAttemptCount is never changed by this class, so the
            // caller must keep it up to date.
            this.submitCommand = new RelayCommand(submitCommand);
        }

        /// <summary>
        /// Gets or sets the Code.
        /// </summary>
        public ValidatedInput<string> Code
        {
            get => this.code;
            set
            {
                if (object.Equals(this.code, value))
                {
                    return;
                }

                this.code = value;
                this.OnPropertyChanged("Code");
            }
        }

        /// <summary>
        /// Gets or sets the TryAttemptCount.
        /// </summary>
        public int TryAttemptCount
        {
            get => this.tryAttemptCount;
            set
            {
                // The attempt count notifies only when it actually changes, so resetting it to its
                // current value is silent.
                if (this.tryAttemptCount == value)
                {
                    return;
                }

                this.tryAttemptCount = value;
                this.OnPropertyChanged("TryAttemptCount");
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
