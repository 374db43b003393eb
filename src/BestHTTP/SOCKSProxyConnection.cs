/*
 * SOCKS protocol codes used when talking to a proxy: the version byte, authentication method
 * identifiers, address type tags, and the reply codes a server sends back. The version, method and
 * reply enums are byte-backed, so each value maps onto a single byte.
 */
using System.Net.Sockets;

using BestHTTP.Authentication;
using BestHTTP.Extensions;

namespace BestHTTP
{
    enum SOCKSVersions : byte
    {
        /// <summary>
        /// Unknown is zero, so a default value of this enum never reads as V5.
        /// </summary>
        Unknown = 0,
        V5 = 5
    }

    enum SOCKSMethods : byte
    {
        NoAuthenticationRequired = 0x00,
        GSSAPI = 0x01,
        UsernameAndPassword = 0x02,
        NoAcceptableMethods = 0xFF
    }

    enum SOCKSAddressTypes
    {
        IPV4 = 0x01,
        DomainName = 0x03,
        IPv6 = 0x04
    }

    // https://www.ietf.org/rfc/rfc1928.txt
    enum SOCKSReplies : byte
    {
        Succeeded = 0,
        GeneralSOCKSServerFailure = 1,
        ConnectionNotAllowedByRuleset = 2,
        NetworkUnreachable = 3,
        HostUnreachable = 4,
        ConnectionRefused = 5,
        TTLExpired = 6,
        CommandNotSupported = 7,
        AddressTypeNotSupported = 8
    }
}
