/*
 * Carries data sources and dictionaries typed only as object, so callers must cast or inspect them
 * before use.
 */
using SELREBEX.Foundation.Member.DataContracts.Json;
using Newtonsoft.Json;

namespace SELREBEX.Foundation.Member.DataContracts.Content
{
  public class CommonContentModel
  {
    public object DataSources { get; set; }
    public object Dictionaries { get; set; }
  }
}
