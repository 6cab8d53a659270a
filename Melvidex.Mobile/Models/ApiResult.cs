/*
 * Holds the outcome of a call: the base class keeps a success flag, an HTTP status code and any
 * captured exception, and the generic subclass adds a typed payload and a readable text form.
 */
using System;
using System.Net;

namespace Melvidex.Mobile.Models
{
    public class ApiResult<T> : ApiResult
    {
        public T Data { get; set; }

        public override string ToString()
        {
            // When Exception is null the text leaves out the exception, so a successful result
            // shows only Result, StatusCode and Data.
            if (Exception == null)
                return string.Format("[ApiResult: Result={0} StatusCode={1} Data={2}]", Result, StatusCode, Data);
            else
                return string.Format("[ApiResult: Result={0} StatusCode={1} Data={2} Exception={3}]", Result, StatusCode, Data, Exception);
        }
    }

    public class ApiResult
    {
        public bool Result { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public Exception Exception { get; set; }
    }
}
