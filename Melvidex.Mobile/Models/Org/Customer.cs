/*
 * Customer organization record holding an id, a name, an authentication URL and a short code.
 */
using System;

namespace Melvidex.Mobile.Models.Org
{
    public class Customer
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string AuthenticationUrl { get; set; }
        public string ShortCode { get; set; }
    }
}
