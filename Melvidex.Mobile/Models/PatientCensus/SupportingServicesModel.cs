/*
 * A named group of supporting services, each with its own routing template, template type and role
 * assignments.
 */
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class SupportingServicesModel
	{
		public string Name { get; set; }
		public List<SupportingServiceModel> Services { get; set; }
	}

	/// <summary>
	/// Like BaseServiceModel, but with ServiceName and no team, applier or applied time.
	/// </summary>
	public class SupportingServiceModel
	{
		public bool Expanded { get; set; }
		public string PatientTmpl { get; set; }
		public System.Guid RoutingTemplateId { get; set; }
		public string ServiceName { get; set; }
		public TemplateType TemplateType { get; set; }
		public List<RoleUserModel> UserRoles { get; set; }
	}
}
