using System;

namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// The server answered with a status that is not success. Response holds the reply text as it
    /// came (the server sends ProblemDetails JSON with a "title").
    /// </summary>
    public class LoodsmanClientException : Exception
    {
        public LoodsmanClientException(string message, int statusCode, string response) : base(message)
        {
            StatusCode = statusCode;
            Response = response;
        }

        public int StatusCode { get; }

        public string Response { get; }
    }
}
