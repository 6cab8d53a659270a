/*
 * Common shape for a care service applied to a patient: its routing template, who applied it and
 * when, its template type, its team and its role assignments. The inpatient and outpatient models
 * inherit it unchanged.
 */
using System;
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class BaseServiceModel
	{
		public bool Expanded { get; set; }
		public string Name { get; set; }
		public string PatientTmpl { get; set; }
		public Guid RoutingTemplateId { get; set; }
		public string AppliedBy { get; set; }

		public DateTime TemplateAppliedDateTime { get; set; }
		public TemplateType TemplateType { get; set; }
		public string TeamName { get; set; }
		public List<RoleUserModel> UserRoles { get; set; }
	}
}
