/*
 * Holds a named group of factors stored as untyped objects.
 */
namespace WelneRa.Api.Contract.Models
{
    using System.Collections.Generic;

    public class FactorGroupDto
    {
        public string Name { get; set; }

        public List<object> Factors { get; set; }
    }
}
