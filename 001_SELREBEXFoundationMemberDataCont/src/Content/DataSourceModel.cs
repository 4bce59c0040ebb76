/*
 * Collects site content: bottom and additional navigation menus, external links, templated views
 * for fitness instructions and several pharmacy and dental pages, two lists of benefit names for
 * medical-dental and vision-dental, the TCN settings and a maintenance-mode flag.
 */
using System.Collections.Generic;

namespace SELREBEX.Foundation.Member.DataContracts.Content
{
  public class DataSourceModel
  {
    public IEnumerable<MenuItem> BottomNavigationMenu { get; set; }

    public IEnumerable<MenuItem> AdditionalNavigationMenu { get; set; }

    public IEnumerable<ExternalLinkItem> ExternalLinks { get; set; }

    public TemplatedView FitnessInstructions { get; set; }

    public TemplatedView CVSCaremarkView { get; set; }

    public TemplatedView DeltaDentalView { get; set; }

    public TemplatedView LibertyDentalView { get; set; }

    public TemplatedView DentalReimbursementView { get; set; }
    
    public IEnumerable<string> MedicalDentalBenefits { get; set; }
    
    public IEnumerable<string> VisionDentalBenefits { get; set; }

    public TCNSettings TCNSettings { get; set; }

    public bool IsMaintenanceMode { get; set; }
  }
}
