/*
 * Demographic strings for a member; the three main ones carry PrefixName with IsPrefixExist set to
 * false, and the two Val strings carry ExcludeFromUserProfile instead.
 */
using SELREBEX.Foundation.Member.DataContracts.Attributes;

namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class AdditionalDetails
    {
        [PrefixName(IsPrefixExist = false)]
        public string MaritalStatus { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public string Language { get; set; }
        [PrefixName(IsPrefixExist = false)]
        public string Ethnicity { get; set; }
        /// <summary>
        /// LanguageVal and EthnicityVal are separate strings from Language and Ethnicity, and
        /// nothing here keeps each pair in step.
        /// </summary>
        [ExcludeFromUserProfile]
        public string LanguageVal { get; set; }
        [ExcludeFromUserProfile]
        public string EthnicityVal { get; set; }
    }
}
