namespace Member.NativeApp.ViewModels
{
    using System;
    using System.Windows.Input;

    using Member.NativeApp.Models.Enum;
    using Member.NativeApp.Validation;

    /// <summary>
    /// Login View Model.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// The login command.
        /// </summary>
        private readonly RelayCommand loginCommand;

        /// <summary>
        /// The login with touch id command.
        /// </summary>
        private readonly RelayCommand loginWithTouchIdCommand;

        /// <summary>
        /// The backing field for Username.
        /// </summary>
        private ValidatedInput<string> userName;

        /// <summary>
        /// The backing field for Password.
        /// </summary>
        private ValidatedInput<string> password;

        /// <summary>
        /// The backing field for TrimPassword
        /// </summary>
        private string trimPassword;

        /// <summary>
        /// The backing field for AuthenticationStatus.
        /// </summary>
        private AuthStatus authenticationStatus;

        /// <summary>
        /// The backing field for ToucIDIsLock.
        /// </summary>
        private bool mtouchIdLock;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginViewModel" /> class.
        /// </summary>
        /// <param name="onSuccess">The on login.</param>
        /// <param name="onError">The on error.</param>
        /// <param name="loginWithTouchId">The login with touch identifier.</param>
        public LoginViewModel(System.Action onSuccess, Action<Exception> onError, System.Action loginWithTouchId)
        {
            // An exception thrown by onSuccess is passed to onError instead of escaping the
            // command. If onError is null, the exception is silently swallowed.
            this.loginCommand = new RelayCommand(() => {
                                    try
                                    {
                                        onSuccess?.Invoke();
                                    }
                                    catch (Exception e)
                                    {
                                        onError?.Invoke(e);
                                    }
                                 });

            // This action is not wrapped in try/catch, so exceptions from the fingerprint path
            // escape to the caller.
            this.loginWithTouchIdCommand = new RelayCommand(() => { loginWithTouchId?.Invoke(); });
        }

        /// <summary>
        /// Gets or sets the Username.
        /// </summary>
        public ValidatedInput<string> UserName
        {
            get => this.userName;
            set
            {
                if (object.Equals(this.userName, value))
                {
                    return;
                }

                this.userName = value;
                this.OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Gets or sets the Password.
        /// </summary>
        public ValidatedInput<string> Password
        {
            get => this.password;
            set
            {
                if (object.Equals(this.password, value))
                {
                    return;
                }

                this.password = value;
                this.OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Gets or sets the TrimPassword.
        /// </summary>
        public string TrimPassword
        {
            // TrimPassword is set only from outside this class; nothing here trims it or links it
            // to Password.
            get => this.trimPassword;
            set
            {
                // string.Equals is ordinal and treats two nulls as equal, so changing from null to
                // null does not notify.
                if (string.Equals(this.trimPassword, value))
                {
                    return;
                }

                this.trimPassword = value;
                this.OnPropertyChanged("TrimPassword");
            }
        }

        /// <summary>
        /// Gets or sets the AuthenticationStatus.
        /// </summary>
        public AuthStatus AuthenticationStatus
        {
            get => this.authenticationStatus;
            set
            {
                if (this.authenticationStatus == value)
                {
                    return;
                }

                this.authenticationStatus = value;
                this.OnPropertyChanged("AuthenticationStatus");
            }
        }

        /// <summary>
        /// Gets or sets the ToucIDIsLock
        /// </summary>
        public bool ToucIDIsLock
        {
            get => this.mtouchIdLock;
            set
            {
                // The notification name keeps the ToucIDIsLock spelling so it matches bindings to
                // this property.
                if (this.mtouchIdLock == value)
                {
                    return;
                }

                this.mtouchIdLock = value;
               this.OnPropertyChanged("ToucIDIsLock");
            }
        }

        /// <summary>
        /// Gets the LoginCommand.
        /// </summary>
        public ICommand LoginCommand => this.loginCommand;

        /// <summary>
        /// Gets the LoginWithTouchId command
        /// </summary>
        public ICommand LoginWithTouchId => this.loginWithTouchIdCommand;
    }
}
