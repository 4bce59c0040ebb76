using System;

namespace SELREBEX.Foundation.Member.DataContracts.Attributes
{
    /// <summary>
    /// This Attribute defines the Expected Name of Test Header Provided we are not able to use the designated nomeclature
    /// for headers due to .net supported Header formats.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrefixNameAttribute : Attribute
    {
        private string prefix;
        private bool isPrefixExist;

        /// <summary>
        /// The prefix is optional and may stay null, yet IsPrefixExist still starts true, so a
        /// caller must not read that flag as proof that a prefix string was given.
        /// </summary>
        public PrefixNameAttribute(string prefix = null)
        {
            this.prefix = prefix;
            this.isPrefixExist = true;
        }

        public virtual string Prefix => this.prefix;

        /// <summary>
        /// Only this flag can change after construction; Prefix is read-only and keeps the value
        /// passed to the constructor.
        /// </summary>
        public virtual bool IsPrefixExist
        {
            get
            {
                return this.isPrefixExist;
            }

            set
            {
                this.isPrefixExist = value;
            }
        }
    }
}
