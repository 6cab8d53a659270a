/*
 * Names the user who delegated to a care provider, with a copied flag.
 */
using System;

namespace Melvidex.Mobile.Models.PatientCensus
{
	public class DelegatedByModel
	{
		public Guid UserId { get; set; }
		public string Name { get; set; }
		public bool IsCopied { get; set; }
	}
}
