/*
 * Splits PlanType values into an individual set (C, F) and a family set (A, B, D, E, G).
 */
namespace Member.NativeApp.Models
{
    public static class PlanTypes
    {
        public static readonly PlanType[] IndividualPlans = { PlanType.C, PlanType.F };
        public static readonly PlanType[] FamilyPlan = { PlanType.A, PlanType.B, PlanType.D, PlanType.E, PlanType.G };
    }
}
