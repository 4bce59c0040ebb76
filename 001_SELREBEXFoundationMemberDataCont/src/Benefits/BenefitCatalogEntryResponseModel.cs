/*
 * Carries one benefit catalog entry: its identifier, label, name, category and the category's URL,
 * all as strings.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitCatalogEntryResponseModel
  {
    public string Id { get; set; }

    public string Label { get; set; }

    public string Name { get; set; }

    public string Category { get; set; }

    public string CategoryUrl { get; set; }
  }
}
