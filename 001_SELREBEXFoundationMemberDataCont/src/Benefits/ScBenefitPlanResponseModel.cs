/*
 * Carries display text for a three-column plan explanation: each column has a title and a
 * subtitle, and column two splits into A and B parts, each with its own subtitle and body. A type
 * string and a what-does-this-mean text come with them.
 */
namespace SELREBEX.Foundation.Member.DataContracts.Benefits
{
  public class ScBenefitPlanResponseModel
  {
    public string Type { get; set; }

    public string WhatDoesThisMean { get; set; }
      
    public string Column1Title { get; set; }

    public string Column1Subtitle { get; set; }

    public string Column1 { get; set; }

    public string Column2Title { get; set; }

    public string Column2ASubtitle { get; set; }

    public string Column2A { get; set; }

    public string Column2BSubtitle { get; set; }

    public string Column2B { get; set; }

    public string Column3Title { get; set; }

    public string Column3Subtitle { get; set; }

    public string Column3 { get; set; }
  }
}
