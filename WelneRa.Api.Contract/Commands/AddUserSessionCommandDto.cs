/*
 * Carries a client session id and string content, with no validation here.
 */
namespace WelneRa.Api.Contract.Commands
{
    public class AddUserSessionCommandDto : BaseCommandDto
    {
        public string ClientSessionId { get; set; }
        public string Content { get; set; }
    }
}
