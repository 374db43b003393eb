/*
 * JSON codec for SignalR: Encode turns any object into text, DecodeMessage turns text into a
 * string-keyed dictionary.
 */
using System.Collections.Generic;

namespace BestHTTP.SignalR.JsonEncoders {
    public interface IJsonEncoder {
        string Encode(object obj);
        IDictionary<string, object> DecodeMessage(string json);
    }
}
