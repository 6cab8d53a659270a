/*
 * Models one way to reach a user, with a type, a value and a sort order, and derives display text
 * from the type. Melvidex has the value 0, so a new instance defaults to that type: it is not
 * editable and has an empty placeholder.
 */
using System;

namespace Melvidex.Mobile.Models.User
{
    public class ContactMethod
    {
        public enum ContactMethodType
        {
            Melvidex = 0,
            Phone = 1,
            Pager = 2,
            Email = 3,
            OfficePhone = 4
        }

        public string Name
        {
            get
            {
                // Only Phone and OfficePhone get custom labels, "Cell Phone" and "Office Phone".
                // Every other type falls through to its enum name, so Pager gives "Pager".
                switch (Type)
                {
                    case ContactMethodType.Phone:
                        return "Cell Phone";
                    case ContactMethodType.OfficePhone:
                        return "Office Phone";
                }
                return Type.ToString();
            }
        }

        public string Placeholder
        {
            get
            {
                // Email gets a sample address, and the three number types share one sample number.
                switch (Type)
                {
                    case ContactMethodType.Email:
                        return "example@example.com";
                    case ContactMethodType.Phone:
                    case ContactMethodType.Pager:
                    case ContactMethodType.OfficePhone:
                        return "(555) 555-5555";
                }

                // Melvidex matches no case, so its placeholder is an empty string.
                return "";
            }
        }

        public ContactMethodType Type { get; set; }

        public string Value { get; set; }

        public int SortOrder { get; set; }

        /// <summary>
        /// A value that is only whitespace counts as having no value.
        /// </summary>
        public bool HasValue => !string.IsNullOrWhiteSpace(Value);

        public bool IsEditable => Type != ContactMethodType.Melvidex;

        /// <summary>
        /// Always the opposite of IsEditable; the two properties give the same test in both forms.
        /// </summary>
        public bool IsNotEditable => Type == ContactMethodType.Melvidex;
    }
}
