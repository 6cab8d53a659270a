using System;

namespace Melvidex.Mobile.Models.Commands
{
    /// <summary>
    /// Marks a command with a settable Guid for the user it belongs to.
    /// </summary>
    public interface ICommand
    {
        Guid UserId { get; set; }
    }
}
