/*
 * An enum of seven plan types, A through G, valued zero to six.
 */
namespace Member.NativeApp.Models
{
    public enum PlanType
    {
        A, B, C, D, E, F, G
    }
}
