/*
 * Socket.IO JSON codec that works symmetrically on lists: Decode yields a List of objects, Encode
 * takes one.
 */
using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders {
    public interface IJsonEncoder {
        List<object> Decode(string json);
        string Encode(List<object> obj);
    }
}
