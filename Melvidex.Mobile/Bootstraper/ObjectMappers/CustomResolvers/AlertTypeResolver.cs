/*
 * Turns an API code type into the app's alert type by handing the whole conversion to
 * AlertPriorityHelper.ConvertPriority.
 */
using WelneRa.Api.Contract.Enums;
using Melvidex.Mobile.Models.Enum;
using Melvidex.Mobile.Services.Helpers;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
    public static class AlertTypeResolver
    {
        public static AlertType Resolve(CodeTypeDto sourceMember)
        {
            return AlertPriorityHelper.ConvertPriority(sourceMember);
        }
    }
}
