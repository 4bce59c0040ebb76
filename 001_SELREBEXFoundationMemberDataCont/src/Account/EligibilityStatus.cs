namespace SELREBEX.Foundation.Member.DataContracts.Account
{
    /// <summary>
    /// Unknown is the default value zero, which is what an unset field reads as.
    /// </summary>
    public enum AccountRole
    {
        Unknown,
        Member,
        Consumer
    }

    /// <summary>
    /// These mirror AccountRole member for member, but the two are distinct types and need an
    /// explicit conversion between them.
    /// </summary>
    public enum ConstituentType
    {
        Unknown,
        Member,
        Consumer
    }
    /// <summary>
    /// Ok is the default value zero, so a login status that was never set reads as success; only
    /// add new values at the end so existing numbers keep their meaning.
    /// </summary>
    public enum LoginStatus
    {
        Ok,
        UserNotFound,
        UserPasswordExpired,
        InvalidPassword,
        PasswordInHistory, // New password was in password history
        UserMigrationIdentityNotMatch, // user identity does not match
        UserMigrationNotComplete, // user identity matched, but Sitecore consumer creation failed
        UserMigrationUpdateCredentials, // user identity matched, and Sitecore consumer creation succeeded
        UserEmailNotValidated, // email activation has not been completed 
        UserEmailIsExpired, // email activation has expired
        UserIsLocked, // have to many invalid login attempts
        UserHasMfa, // user has mfa enable
        UserIsInactive, // previously part of the group but not eligible anymore 
        UserForcePasswordChange, // user's password was reset and force to change it 
        MfaNotMatch,
        MfaIsLocked,
        ServerError,
        IsHTAC,
        FutureEligUserWithoutRegistration,
        MaintenanceMode,
        LoginRequiringQuestionsAnswer,
        SuspendedUserAccount,
        TemporaryPassword,
        MFASuspendedResetPassword,
        Failed_PasswordNeedsUpdate,
        UnSuccessful
    }
}
