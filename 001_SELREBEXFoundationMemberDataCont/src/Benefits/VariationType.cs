namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
    /// <summary>
    /// The trailing comments give the display meaning of each value.
    /// </summary>
    public enum VariationType
    {
        NotIdentified, // N/A
        NotCovered, // Not covered
        WithDeductibles, // IN | OON
        WithoutDeductibles, // Network Variation Condition
        CopayFirst // Copay First
    }
}
