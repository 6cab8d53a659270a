/*
 * Models how a user receives messages, including the other user for delegation, and gives a short
 * display label for the choice.
 */
using System;
namespace Melvidex.Mobile.Models.User
{
    public class MessagePreference
    {
        public enum ReceivingOptions 
        { 
            ToMeOnly = 0, 
            Copy, 
            Delegate,
            Org
        }

        ReceivingOptions _option;

        public ReceivingOptions ReceivingOption
        {
            get
            {
                return _option;
            }
            set
            {
                _option = value;
                // Choosing ToMeOnly drops any delegated user so the two fields stay consistent;
                // the other options keep it.
                if (value == ReceivingOptions.ToMeOnly) 
                {
                    DelegatedUser = null;
                }
            }
        }

        public User DelegatedUser { get; set; }

		public override string ToString()
		{
			switch (ReceivingOption)
			{
				case ReceivingOptions.Copy:
					return $"Me +1";
				case ReceivingOptions.Delegate:
                    return $"Other";
                // Org and ToMeOnly both fall through to the "Me only" label.
                default:
					return $"Me only";
			}
		}
    }
}
