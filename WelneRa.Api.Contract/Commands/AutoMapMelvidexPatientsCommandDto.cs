/*
 * Holds one Requeue flag and does not derive from BaseCommandDto, so it has no originator fields.
 */
namespace WelneRa.Api.Contract.Commands
{
    public class AutoMapMelvidexPatientsCommandDto
    {
        public bool Requeue { get; set; }
    }
}
