/*
 * Contact details of a facility: address, name, phone number and website.
 */
namespace Melvidex.Mobile.Models.Messages
{
    public class MessageAnyoneFacility
    {
        public string Address { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Website { get; set; }
    }
}
