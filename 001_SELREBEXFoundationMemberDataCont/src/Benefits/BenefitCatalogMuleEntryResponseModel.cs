/*
 * Holds one raw catalog entry with its label, name, identifier and category, all as plain strings.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class BenefitCatalogMuleEntryResponseModel
  {
    public string Lbl { get; set; }

    public string Name { get; set; }

    public string Id { get; set; }

    public string Category { get; set; }
  }
}
