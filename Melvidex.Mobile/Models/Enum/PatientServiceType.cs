/*
 * Whether a patient's service is inpatient or outpatient. The first member is 0.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum PatientServiceType
    {
        Inpatient,
        Outpatinet
    }
}
