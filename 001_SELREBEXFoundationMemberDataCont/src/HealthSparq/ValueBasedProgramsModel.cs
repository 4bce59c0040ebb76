/*
 * Holds a single Pcmh flag for a location's value-based programs.
 */
namespace SELREBEX.Foundation.Member.DataContracts.HealthSparq
{
    public class ValueBasedProgramsModel
    {
        public bool Pcmh { get; set; }
    }
}
