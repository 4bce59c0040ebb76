/*
 * Holds the signed-in member's profile data in one shared, lazily created instance and reports
 * changes through INotifyPropertyChanged. Server data comes in through UpdateUserProfile, which
 * passes each section to a property setter. Each setter ignores a value equal to the current one;
 * otherwise it stores the value and raises PropertyChanged with a cached argument from
 * RetrieveProperty. IsIndividualPlan and IsHraAvailable have no backing field and are computed on
 * every read. The setters of the profiles they read from also raise change events for them.
 */
namespace Member.NativeApp.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Member.NativeApp.Models;
    using SELREBEX.Foundation.Member.DataContracts.UserModels;

    /// <summary>
    /// User Profile Provider - Contains all the profile information of the current logged in user.
    /// </summary>
    public class UserProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// The shared instance behind Current. It stays null until the first read of Current and is
        /// reused after that.
        /// </summary>
        private static UserProvider instance;

        /// <summary>
        /// Backing fields for the notifying properties. Write them only through their setters so
        /// that a PropertyChanged event follows every real change.
        /// </summary>
        private BasicUserProfile profile;

        private ExtendedProfile extendedProfile;

        private AdditionalExtendedProfile additionalProfile;

        private IEnumerable<RetrieveSSOLinkMuleResponseModel> ssoLinks;

        private bool isFirstCopayPlanType;

        private bool isPriorEligibilty;

        private bool isMedicalProductAvailable;

        private DateTime? eligibilityStartDate;

        private string programType;

        /// <summary>
        /// Because the constructor is private, Current is the only way to obtain an instance.
        /// </summary>
        private UserProvider()
        {
        }

        /// <summary>
        /// Gets singleton Instance.
        /// </summary>
        public static UserProvider Current
        {
            get
            {
                // Lazy creation: the first caller creates the instance, and every later read
                // returns the same object.
                if (instance == null)
                {
                    instance = new UserProvider();
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets or sets Basic Profile.
        /// </summary>
        public BasicUserProfile BasicProfile
        {
            get
            {
                return this.profile;
            }

            set
            {
                // object.Equals returns true when both values are null or refer to the same
                // instance, so assigning the profile already held raises no event.
                if (object.Equals(this.profile, value))
                {
                    return;
                }

                this.profile = value;
                this.OnPropertyChanged(RetrieveProperty.BasicProfile);
            }
        }

        /// <summary>
        /// Gets or sets Extended Profile.
        /// </summary>
        public ExtendedProfile ExtendedProfile
        {
            get
            {
                return this.extendedProfile;
            }

            set
            {
                if (object.Equals(this.extendedProfile, value))
                {
                    return;
                }

                this.extendedProfile = value;
                // IsIndividualPlan is derived from this profile and has no setter of its own.
                // Listeners learn about its change only through this event, which fires before the
                // ExtendedProfile event.
                this.OnPropertyChanged(RetrieveProperty.IsIndividualPlan);
                this.OnPropertyChanged(RetrieveProperty.ExtendedProfile);
            }
        }

        /// <summary>
        /// Gets or sets Additional Profile.
        /// </summary>
        public AdditionalExtendedProfile AdditionalProfile
        {
            get
            {
                return this.additionalProfile;
            }

            set
            {
                if (object.Equals(this.additionalProfile, value))
                {
                    return;
                }

                this.additionalProfile = value;
                // IsHraAvailable is derived from this profile, so its change event is raised here,
                // ahead of the AdditionalProfile event.
                this.OnPropertyChanged(RetrieveProperty.IsHraAvailable);
                this.OnPropertyChanged(RetrieveProperty.AdditionalProfile);
            }
        }

        /// <summary>
        /// Gets or sets SSO Links
        /// </summary>
        public IEnumerable<RetrieveSSOLinkMuleResponseModel> SSOLinks
        {
            get
            {
                return this.ssoLinks;
            }

            set
            {
                // A different sequence instance counts as a change unless the sequence type's
                // Equals says otherwise.
                if (object.Equals(this.ssoLinks, value))
                {
                    return;
                }
                else
                {
                    this.ssoLinks = value;
                    this.OnPropertyChanged(RetrieveProperty.SSOLinks);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether It is Copay member
        /// </summary>
        public bool IsFirstCopayPlanType
        {
            get
            {
                return this.isFirstCopayPlanType;
            }

            set
            {
                if (this.isFirstCopayPlanType == value)
                {
                    return;
                }

                this.isFirstCopayPlanType = value;
                this.OnPropertyChanged(RetrieveProperty.IsFirstCopayPlanType);
            }
        }

        /// <summary>
        /// Gets a value indicating whether an individual plan or not
        /// </summary>
        public bool IsIndividualPlan
        {
            get
            {
                // Any missing link in the chain, or a plan type string that Enum.TryParse cannot
                // map to PlanType, yields false. A parsed value counts as individual only if
                // PlanTypes.IndividualPlans contains it.
                return this.ExtendedProfile?.CoreEligibility?.Plan?.PlanType != null && Enum.TryParse(this.ExtendedProfile.CoreEligibility.Plan.PlanType, out PlanType plan) && PlanTypes.IndividualPlans.Contains(plan);
            }
        }

        /// <summary>
        /// Gets a value indicating whether member is having Health Reimbursement Account or not
        /// </summary>
        public bool IsHraAvailable
        {
            get
            {
                // Takes the first eligibility whose name matches "HRA", ignoring case. If any
                // object in the chain is null, hraElig is null and the result is false.
                var hraElig = this.AdditionalProfile?.AdditionalElig?.Eligibility?.FirstOrDefault(e =>
                   e.Name.Equals("HRA", StringComparison.InvariantCultureIgnoreCase));
                if (hraElig == null)
                {
                    return false;
                }

                // The entry also needs an "Active" property whose value is "true", ignoring case.
                // Without it, the result is false whatever the dates say.
                var hasBenefits = hraElig.Properties.Any(p =>
                    p.Key.Equals("Active", StringComparison.InvariantCultureIgnoreCase)
                    && string.Equals(p.Val, "true", StringComparison.InvariantCultureIgnoreCase));

                // Both date checks compare against today's date in UTC, with the time of day
                // dropped.
                var currentDate = DateTime.Now.ToUniversalTime();
                // Convert.ToDateTime turns a null string into DateTime.MinValue. A missing TERM_DT
                // therefore becomes year 1, which after the grace period below still lies in the
                // past, so the member is treated as inactive. A value that cannot be parsed throws
                // FormatException.
                var termDate = Convert.ToDateTime(hraElig
                    .Properties.FirstOrDefault(a => a.Key.Equals("TERM_DT", StringComparison.InvariantCultureIgnoreCase))?.Val).Date;
                // Adds a 90-day grace period after the term date. A term date 60 days ago still
                // counts as active; one 91 days ago does not. A term date in year 9999 is left
                // unchanged, because adding days near DateTime.MaxValue would throw.
                termDate = termDate.Year == DateTime.MaxValue.Year ? termDate : termDate.AddDays(90);
                // A missing EFF_DT becomes DateTime.MinValue and so always passes the "effective
                // on or before today" test. Only the term date then limits the result.
                var hasActiveBenefits = Convert.ToDateTime(hraElig
                    .Properties.FirstOrDefault(a => a.Key.Equals("EFF_DT", StringComparison.InvariantCultureIgnoreCase))?.Val).Date <= currentDate.Date && termDate >= currentDate.Date;

                return hasBenefits && hasActiveBenefits;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the member is in Prior Eligibility
        /// </summary>
        public bool IsPriorEligibility
        {
            get
            {
                return this.isPriorEligibilty;
            }

            set
            {
                if (this.isPriorEligibilty == value)
                {
                    return;
                }

                this.isPriorEligibilty = value;
                this.OnPropertyChanged(RetrieveProperty.IsPriorEligibility);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the member is MedicalProductEligibility
        /// </summary>
        public bool IsMedicalProductAvailable
        {
            get
            {
                return this.isMedicalProductAvailable;
            }

            set
            {
                if (this.isMedicalProductAvailable == value)
                {
                    return;
                }

                this.isMedicalProductAvailable = value;
                this.OnPropertyChanged(RetrieveProperty.IsMedicalProductAvailable);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the date of Eligibility
        /// </summary>
        public DateTime? EligibilityStartDate
        {
            get
            {
                return this.eligibilityStartDate;
            }

            set
            {
                // Nullable.Equals treats two nulls as equal and a null against a date as
                // different, so clearing a set date raises an event.
                if (Nullable.Equals(this.eligibilityStartDate, value))
                {
                    return;
                }

                this.eligibilityStartDate = value;
                this.OnPropertyChanged(RetrieveProperty.EligibilityStartDate);
            }
        }

        /// <summary>
        /// Gets or sets the type of user
        /// </summary>
        public string ProgramType
        {
            get
            {
                return this.programType;
            }

            set
            {
                // The comparison is ordinal and case-sensitive, so a value that differs only in
                // letter case counts as a change and raises an event.
                if (string.Equals(this.programType, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.programType = value;
                this.OnPropertyChanged(RetrieveProperty.ProgramType);
            }
        }

        /// <summary>
        /// Updates the user profile from the profile object hydrated from server.
        /// </summary>
        /// <param name="profile">profile object.</param>
        public void UpdateUserProfile(MemberUserProfile profile)
        {
            // A null profile leaves every current value untouched.
            if (profile == null)
            {
                return;
            }

            // A null section keeps the previously stored value, so a partial server response does
            // not clear earlier data.
            if (profile.BasicUserProfile != null)
            {
                this.BasicProfile = profile.BasicUserProfile;
            }

            if (profile.ExtendedProfile != null)
            {
                this.ExtendedProfile = profile.ExtendedProfile;
            }

            if (profile.AdditionalExtendedProfile != null)
            {
                this.AdditionalProfile = profile.AdditionalExtendedProfile;
            }

            if (profile.SSOLinks != null)
            {
                this.SSOLinks = profile.SSOLinks;
            }

            // These four values are copied even when they are null or false, unlike the sections
            // above. Each setter raises an event only if its value actually changed. Events fire
            // one by one in this order, so a handler for an earlier property may still see older
            // values in later ones.
            this.IsPriorEligibility = profile.IsPriorToElig;
            this.EligibilityStartDate = profile.EligibilityStartDate;
            this.IsMedicalProductAvailable = profile.IsMedicalProductAvailable;
            this.ProgramType = profile.ProgramType;
        }

        /// <summary>
        /// Event for property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires up an event for property change.
        /// </summary>
        /// <param name="eventArgs">Property changed event args containing the info on the property that has changed.</param>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // With no subscribers, nothing happens. Otherwise handlers run on the calling thread
            // before the setter returns.
            this.PropertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Cached event arguments, one per notifying property.
        /// </summary>
        private static class RetrieveProperty
        {
            /// <summary>
            /// Reusing one argument object per property avoids creating a new one on each
            /// notification. nameof keeps the reported names in step with the property names if
            /// they are renamed.
            /// </summary>
            public static readonly PropertyChangedEventArgs BasicProfile = new PropertyChangedEventArgs(nameof(UserProvider.BasicProfile));
            public static readonly PropertyChangedEventArgs ExtendedProfile = new PropertyChangedEventArgs(nameof(UserProvider.ExtendedProfile));
            public static readonly PropertyChangedEventArgs AdditionalProfile = new PropertyChangedEventArgs(nameof(UserProvider.AdditionalProfile));
            public static readonly PropertyChangedEventArgs SSOLinks = new PropertyChangedEventArgs(nameof(UserProvider.SSOLinks));
            public static readonly PropertyChangedEventArgs IsFirstCopayPlanType = new PropertyChangedEventArgs(nameof(UserProvider.IsFirstCopayPlanType));
            public static readonly PropertyChangedEventArgs IsIndividualPlan = new PropertyChangedEventArgs(nameof(UserProvider.IsIndividualPlan));
            public static readonly PropertyChangedEventArgs IsHraAvailable = new PropertyChangedEventArgs(nameof(UserProvider.IsHraAvailable));
            public static readonly PropertyChangedEventArgs IsPriorEligibility = new PropertyChangedEventArgs(nameof(UserProvider.IsPriorEligibility));
            public static readonly PropertyChangedEventArgs IsMedicalProductAvailable = new PropertyChangedEventArgs(nameof(UserProvider.IsMedicalProductAvailable));
            public static readonly PropertyChangedEventArgs EligibilityStartDate = new PropertyChangedEventArgs(nameof(UserProvider.EligibilityStartDate));
            public static readonly PropertyChangedEventArgs ProgramType = new PropertyChangedEventArgs(nameof(UserProvider.ProgramType));
        }
    }
}
