/*
 * Reports an operation's outcome as a success flag, an optional returned id, a message and an HTTP
 * status code.
 */
namespace WelneRa.Api.Contract.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Net;

    public class DomainResponseDto
    {
        public bool Success { get; set; }

        public Guid? ReturnId { get; set; }

        public string ReturnMessage { get; set; }

        public HttpStatusCode ReturnStatusCode { get; set; }
    }
}
