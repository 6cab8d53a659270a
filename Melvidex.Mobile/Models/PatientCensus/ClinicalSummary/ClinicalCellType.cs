/*
 * Kinds of clinical summary cells. The last four members are aliases, not new values.
 */
namespace Melvidex.Mobile.Models.PatientCensus.ClinicalSummary
{
    public enum ClinicalCellType
    {
        BasicCircle,
        Graphic,
        Graph,
        CodeStatus,
        OrdersSummary,
        OrdersFull,
        Note,
        History,
        NoData,
        /// <summary>
        /// BasicCircleStacked and RestoreAbility both equal Graph (2). A switch cannot list them as
        /// separate cases, and ToString on the value 2 cannot tell which name was meant.
        /// </summary>
        BasicCircleStacked = Graph,
        OrderSummary = OrdersSummary,
        OrderFull = OrdersFull,
        RestoreAbility = Graph
    }
}
