/*
 * Command payload whose patient, encounter, notes and note type can be set only through the
 * constructor, because every setter is private.
 */
using System;
namespace WelneRa.Api.Contract.Commands
{
    public class AddHandoffNotesCommandDto : BaseCommandDto
    {
        /// <summary>
        /// No argument is checked here, so an empty Guid or null notes pass through unchanged.
        /// </summary>
        public AddHandoffNotesCommandDto(Guid patientId, Guid encounterId, string notes, string noteType) 
        {
            PatientId = patientId;
            EncounterId = encounterId;
            Notes = notes;
            NoteType = noteType;
        }

        public Guid PatientId { get; private set; }
        public Guid EncounterId { get; private set; }
        public string Notes { get; private set; }
        public string NoteType { get; private set; }
    }
}
