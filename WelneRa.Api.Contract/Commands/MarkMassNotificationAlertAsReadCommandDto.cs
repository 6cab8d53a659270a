/*
 * Request data holding one alert id of any type T, set only through the constructor.
 */
namespace WelneRa.Api.Contract.Commands
{
    public class MarkMassNotificationAlertAsReadCommandDto<T>
    {
        public MarkMassNotificationAlertAsReadCommandDto(T alertId)
        {
            AlertId = alertId;
        }
        public T AlertId { get; private set; }
    }
}
