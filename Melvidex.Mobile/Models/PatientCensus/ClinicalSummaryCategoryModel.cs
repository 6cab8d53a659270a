/*
 * One clinical summary category: its display name, its contract category type and the panels shown
 * under it.
 */
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class ClinicalSummaryCategoryModel
	{
		public string DisplayName { get; set; }
		public ClinicalSummaryCategoryTypeDto CategoryType { get; set; }
		public IEnumerable<DisplayPanelModel> Panels { get; set; }
	}
}
