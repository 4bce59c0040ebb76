namespace Member.NativeApp.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using SELREBEX.Foundation.Member.DataContracts.UserModels;

    using Member.NativeApp.Content;
    using Member.NativeApp.Models.RestModels;

    /// <summary>
    /// Represents a Benefit Model
    /// </summary>
    public class BenefitModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BenefitModel" /> class.
        /// </summary>
        /// <param name="currentMember">The currently logged in member</param>
        public BenefitModel(Member currentMember)
        {
            // The member may be null; IsDisabled then checks only the coverage list.
            this.CurrentMember = currentMember;
        }

        /// <summary>
        /// Gets or sets the CurrentMember
        /// </summary>
        public Member CurrentMember { get; set; }

        /// <summary>
        /// Gets or sets the CoverageInformation
        /// </summary>
        public IList<BenefitCoverageInformation> CoverageInformation { get; set; } = new List<BenefitCoverageInformation>();

        /// <summary>
        /// Gets or sets the Subtitle
        /// </summary>
        public string Subtitle { get; set; }

        /// <summary>
        /// Gets a value indicating whether the covered message should be added
        /// </summary>
        public bool IsDisplay { get => this.CoverageInformation == null || !this.CoverageInformation.Any() || this.CoverageInformation.All(x => !x.IsCovered); }

        /// <summary>
        /// Gets a value indicating whether the tile should be disabled
        /// </summary>
        public virtual bool IsDisabled {
            get
            {
                // The tile is disabled when there is no coverage data, when nothing is covered, or
                // when no entry for the current member's suffix is covered. A member whose suffix
                // has no entries at all also counts as disabled, because All on an empty sequence
                // is true.
                return this.CoverageInformation == null || !this.CoverageInformation.Any() || this.CoverageInformation.All(
                    x => !x.IsCovered) ||
                       (this.CurrentMember != null && this.CoverageInformation.Where(x => x.Suffix == this.CurrentMember.Suffix)
                                                           .All(x => !x.IsCovered));
            }
        }
    }
}
