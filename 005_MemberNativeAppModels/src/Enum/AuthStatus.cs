/*
 * Lists the outcomes an authentication attempt can report; None, the first member, is the enum's
 * default value.
 */
using System;

namespace Member.NativeApp.Models.Enum
{
    public enum AuthStatus
    {
        None,
        Success,
        InvalidCredentials,
        PasswordLockout,
        ActivationConfirmation,
        ActivateionLinkIsExpired,
        UserInactive,
        UserLockout,
        Exception,
        InvalidPasswordAttempt,
        PasswordChangeBecomeAdministrator
    }
}
