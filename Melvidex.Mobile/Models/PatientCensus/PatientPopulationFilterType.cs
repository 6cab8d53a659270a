/*
 * Kinds of patient population filter.
 */
using System.Collections.Generic;

namespace Melvidex.Mobile.Models.PatientCensus
{
    public enum PatientPopulationFilterType
    {
        SingleSelect,
        List,
        Location
    }
}
