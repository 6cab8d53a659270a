/*
 * Holds the ClientSystems sequence as a public field, not a property.
 */
using System;
using System.Collections.Generic;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class UnitTreeViewReadModelDto
    {
        public IEnumerable<ClientSystemDto> ClientSystems;
    }
}
