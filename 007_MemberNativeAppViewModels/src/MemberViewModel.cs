namespace Member.NativeApp.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using SELREBEX.Foundation.Member.DataContracts.UserModels;

    /// <summary>
    /// Member view model.
    /// </summary>
    public class MemberViewModel : GenericViewModel<Member>
    {
        /// <summary>
        /// Defines if the string method should be short
        /// </summary>
        private readonly bool isShortName;

        /// <summary>
        /// The backing field for HasActiveMedicalProduct
        /// </summary>
        private bool hasActiveMedicalProduct;

        /// <summary>
        /// The backing field for IsMinor
        /// </summary>
        private bool isMinor;

        /// <summary>
        /// The backing field for IsSelected
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// The backing field for IsShortName
        /// </summary>
        private bool isShortNameOuptut;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberViewModel" /> class.
        /// </summary>
        /// <param name="model">Any given member.</param>
        /// <param name="isShortName">A value indicating whether to use the short method.</param>
        public MemberViewModel(Member model, bool isShortName = false)
        {
            // Model is set first because the eligibility loop and IsUnder18 both read it. A null
            // model or a null Eligibility collection throws here.
            this.Model = model;
            this.isShortName = isShortName;
            // The flag is only ever set to true and never reset. One active medical entry is
            // enough, and later entries cannot clear it.
            foreach (var productEligibility in this.Eligibility)
            {
                // The effective date must be present; an open-ended medical product with no term
                // date counts as active. A null Cat throws.
                // ToLower follows the current culture.
                if (productEligibility.Cat.ToLower() == "medical" &&
                    productEligibility.EffDt.HasValue &&
                    productEligibility.EffDt.Value <= DateTime.Now &&
                    (!productEligibility.TermDt.HasValue ||
                    productEligibility.TermDt.Value >= DateTime.Now))
                {
                    this.HasActiveMedicalProduct = true;
                }
            }

            // The minor flag is computed once at construction and does not update when the date
            // changes.
            this.IsMinor = this.IsUnder18(this.Model.Dob);
        }

        /// <summary>
        /// Gets the Eligibility
        /// </summary>
        public ICollection<Eligibility> Eligibility => this.Model.Eligibility;

        /// <summary>
        /// Gets or sets a value indicating whether member has active medical product
        /// </summary>
        public bool HasActiveMedicalProduct
        {
            get => this.hasActiveMedicalProduct;
            set
            {
                if (this.hasActiveMedicalProduct == value)
                {
                    return;
                }

                this.hasActiveMedicalProduct = value;
                this.OnPropertyChanged("HasActiveMedicalProduct");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether member has is minor
        /// </summary>
        public bool IsMinor
        {
            get => this.isMinor;
            set
            {
                if (this.isMinor == value)
                {
                    return;
                }

                this.isMinor = value;
                this.OnPropertyChanged("IsMinor");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is the member selected
        /// </summary>
        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                if (this.isSelected == value)
                {
                    return;
                }

                this.isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets the MemberCk
        /// </summary>
        public string MemeCk => this.Model.MemeCk;

        /// <summary>
        /// Gets the member sbsbId
        /// </summary>
        public string SbsbId => this.Model.SbsbId;

        /// <summary>
        /// Gets the member suffix
        /// </summary>
        public string Suffix => this.Model.Suffix;

        /// <summary>
        /// Gets the member sbsbCk
        /// </summary>
        public string SbsbCk => this.Model.SbsbCk;

        /// <summary>
        /// Gets the member privacy
        /// </summary>
        public bool Privacy => this.Model.Privacy;

        /// <summary>
        /// Gets the member relationship
        /// </summary>
        public string Rel => this.Model.Rel;

        /// <summary>
        /// Gets the member RelType
        /// </summary>
        public string RelType => this.Model.RelType;

        /// <summary>
        /// Gets the FName
        /// </summary>
        public string GetFName => string.Join(" ", this.Model.FName.Trim(), this.Model.MidInitial.Trim()).Trim();

        /// <summary>
        /// Gets the full name
        /// </summary>
        public string GetFullName => this.Model.FName + " " + this.Model.LName;

        /// <summary>
        /// Gets the FName with a divider (No trailing space should be added after the divider)
        /// </summary>
        public string GetFNameWithDivider => this.GetFName + this.GetFNameAndDobDivider;

        /// <summary>
        /// Gets the first name and the dob along with a dash. Used typically for selecting adult skin
        /// </summary>
        public string GetFNameAndDobWithDash => this.GetFName + " - " + this.GetDobShort;

        /// <summary>
        /// Gets the divider between either FName or Dob string if there is a midInitial
        /// </summary>
        public string GetFNameAndDobDivider => string.IsNullOrWhiteSpace(this.Model.MidInitial.Trim()) ? string.Empty : ".";

        /// <summary>
        /// Gets the DOB
        /// </summary>
        public string GetDob => this.Model.Dob.Value.ToString();

        /// <summary>
        /// Gets the Dob in the following format mm//dd/yyyy
        /// </summary>
        public string GetDobShort => string.Format("{0:MM/dd/yyyy}", this.Model.Dob.Value.Date);

        /// <summary>
        /// Gets a value indicating whether the output method should be short
        /// </summary>
        public bool IsShortName
        {
            get => this.isShortNameOuptut;
            set
            {
                if (this.isShortNameOuptut == value)
                {
                    return;
                }

                this.isShortNameOuptut = value;
                this.OnPropertyChanged("IsShortName");
            }
        }

        /// <summary>
        /// Returns the member as a string.
        /// </summary>
        /// <returns>Returns the member's string description.</returns>
        public override string ToString()
        {
            var result = new StringBuilder();
            result.Append(this.Model.FName);
            // Here a whitespace-only middle initial is skipped. Example: "Ann", "B", 01/02/2010
            // gives "Ann B. 01/02/2010", and with isShortName it gives "Ann B.".
            if(!string.IsNullOrWhiteSpace(this.Model.MidInitial))
            {
                result.Append(" " + this.Model.MidInitial + ".");
            }

            // This uses the readonly constructor flag, not the IsShortName property, so changing
            // IsShortName does not affect ToString.
            if(!this.isShortName && this.Model.Dob.HasValue)
            {
                result.Append($" {this.Model.Dob.Value.Date:MM/dd/yyyy}");
            }

            return result.ToString();
        }

        /// <summary>
        /// This method determines of the member age based on the particular dob.
        /// </summary>
        /// <param name="dateOfBirth">
        /// The particular date of birth.
        /// </param>
        /// <returns>
        /// Returns a value indicating whether the member is under 18
        /// </returns>
        private bool IsUnder18(DateTime? dateOfBirth)
        {
            // A missing date of birth counts as not a minor.
            if(!dateOfBirth.HasValue || !dateOfBirth.HasValue)
            {
                return false;
            }

            var today = DateTime.Now;
            var age = today.Year - dateOfBirth.Value.Year;
            // This steps back a year when this year's birthday has not come yet. Example: born
            // 2008-06-15, checked on 2026-03-01, gives 18, then 17.
            if(today < dateOfBirth.Value.AddYears(age))
            {
                age--;
            }

            if (age >= 18)
            {
                return false;
            }

            return true;
        }
    }
}
