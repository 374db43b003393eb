// Stand-in for BestHTTP's HTTPResponse: the status, reason phrase and body of a finished request.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; }
        public string Message { get; }
        public byte[] Data { get; }
        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);

        public HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }
    }
}
