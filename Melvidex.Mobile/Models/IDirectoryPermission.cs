/*
 * Directory entry that carries whether the user may communicate with it and its phone, office
 * phone and pager numbers.
 */
using System;

namespace Melvidex.Mobile.Models
{
    public interface IDirectoryPermission
    {
        Guid Id { get; }
        bool CanCommunicate { get; set; }
        string Phone { get; set; }
        string OfficePhone { get; set; }
        string Pager { get; set; }
    }
}
