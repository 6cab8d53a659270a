/*
 * Describes one code by value, name, color and icon, together with the code templates that belong
 * to it.
 */
using System.Collections.Generic;

namespace WelneRa.Api.Contract.Models
{
    public class CodeReadModelDto
    {
        public int CodeValue { get; set; }

        public string CodeName { get; set; }

        public string CodeColor { get; set; }

        public string CodeIcon { get; set; }

        public IEnumerable<CodeTemplateReadModelDto> CodeTemplates { get; set; }
    }
}
