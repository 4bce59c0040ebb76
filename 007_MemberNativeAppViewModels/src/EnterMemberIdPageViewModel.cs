namespace Member.NativeApp.ViewModels
{
    using System.Windows.Input;

    using Member.NativeApp.Validation;

    /// <summary>
    /// Thie class represents the enter memberId businees logic
    /// </summary>
    public class EnterMemberIdPageViewModel : BaseViewModel
    {
        /// <summary>
        /// The submit command.
        /// </summary>
        private readonly RelayCommand submitCommand;

        /// <summary>
        /// The backing field for MemberId.
        /// </summary>
        private ValidatedInput<string> memberId;

        /// <summary>
        /// The backing field for suffix.
        /// </summary>
        private ValidatedInput<string> suffix;

        /// <summary>
        /// The backing field for Status.
        /// </summary>
        private int status;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnterMemberIdPageViewModel" /> class.
        /// </summary>
        /// <param name="submitCommand">The submitCommand</param>
        public EnterMemberIdPageViewModel(System.Action submitCommand)
        {
            // The supplied action runs when the view invokes SubmitCommand; this view model does
            // not check MemberId or Suffix itself.
            this.submitCommand = new RelayCommand(submitCommand);
        }

        /// <summary>
        /// Gets or sets the MemberId.
        /// </summary>
        public ValidatedInput<string> MemberId
        {
            get => this.memberId;
            set
            {
                // Replacing the ValidatedInput instance raises a notification; changing the value
                // inside the same instance does not raise one here.
                if (object.Equals(this.memberId, value))
                {
                    return;
                }

                this.memberId = value;
                this.OnPropertyChanged("MemberId");
            }
        }

        /// <summary>
        /// Gets or sets the Suffix.
        /// </summary>
        public ValidatedInput<string> Suffix
        {
            get => this.suffix;
            set
            {
                if (object.Equals(this.suffix, value))
                {
                    return;
                }

                this.suffix = value;
                // The string must stay in step with the property name for bindings to update.
                this.OnPropertyChanged("Suffix");
            }
        }

        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        public int Status
        {
            get => this.status;
            set
            {
                // Status is a plain int, and its meaning is set by whoever writes it. Writing the
                // same value twice raises a notification only once.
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
