/*
 * Two flags, available and completed, both false until set.
 */
namespace SELREBEX.Foundation.Member.DataContracts.UserModels
{
    public class TobaccoFree
    {
        public bool IsAvailable { get; set; }
        public bool IsCompleted { get; set; }
    }
}
