/*
 * A team identified by id and name.
 */
#region Using

using System;

#endregion

namespace Melvidex.Mobile.Models.User
{
    public class UserTeam
    {
        public Guid Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Shows only the id and leaves the name out.
        /// </summary>
        public override string ToString()
        {
            return $"[Team: Id={Id}]";
        }
    }
}
