/*
 * Holds a device's Id, Token and Name strings plus an untyped NSDataToken; ToString prints only
 * the three strings.
 */
namespace Melvidex.Mobile.Models.User
{
	public class DeviceInfo
	{
        public string Id { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
        public override string ToString()
        {
            return $"[DeviceInfo: Id={Id}, Token={Token}, Name={Name}]";
        }
        public object NSDataToken { get; set; }
    }
}
