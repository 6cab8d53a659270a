/*
 * Turns each untyped entry of a factor group into a typed Factor by round-tripping it through JSON
 * text.
 */
using Newtonsoft.Json.Linq;
using Melvidex.Mobile.Models.PatientCensus;
using System.Collections.Generic;
using WelneRa.Api.Contract.Models;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
	public static class DynamicPatientProfileResolver
	{
		public static List<Factor> Resolve( FactorGroupDto source )
		{
			var result = new List<Factor>();

			foreach ( dynamic item in source.Factors )
			{
				// The item's string form must parse as a JSON object, or JObject.Parse throws; the
				// list keeps the source order.
				result.Add( JObject.Parse( item.ToString() ).ToObject<Factor>() );
			}

			return result;
		}
	}
}
