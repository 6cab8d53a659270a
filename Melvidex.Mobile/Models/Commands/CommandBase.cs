/*
 * Abstract base that gives every derived command a UserId Guid, and implements ICommand.
 */
using System;

namespace Melvidex.Mobile.Models.Commands
{
    public abstract class CommandBase : ICommand
    {
        public Guid UserId { get; set; }
    }
}
