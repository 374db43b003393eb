/*
 * TLS hooks in this namespace, built on types from the BestHTTP BouncyCastle namespace: one checks
 * a target Uri against an X509 certificate chain returning bool, the other supplies client
 * credentials for a context and certificate request.
 */
using System;
using BestHTTP.SecureProtocol.Org.BouncyCastle.Asn1.X509;
using BestHTTP.SecureProtocol.Org.BouncyCastle.Crypto.Tls;

namespace Org.BouncyCastle.Crypto.Tls {
    public interface ICertificateVerifyer {
        bool IsValid(Uri targetUri, X509CertificateStructure[] certs);
    }

    public interface IClientCredentialsProvider {
        TlsCredentials GetClientCredentials(TlsContext context, CertificateRequest certificateRequest);
    }
}
