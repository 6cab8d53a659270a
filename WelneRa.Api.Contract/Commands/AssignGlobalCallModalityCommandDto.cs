/*
 * Wraps a sequence of global call modality read models; the property is not initialized and starts
 * null.
 */
using System.Collections.Generic;
using WelneRa.Api.Contract.Models;
namespace WelneRa.Api.Contract.Commands
{
    public class AssignGlobalCallModalityCommandDto : BaseCommandDto
    {
        public IEnumerable<GlobalCallModalityReadModelDto> GlobalCallModality { get; set; }
    }
}
