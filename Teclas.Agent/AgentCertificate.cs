using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Teclas.Agent;

/// <summary>
/// The agent's self-signed certificate (RSA 2048, CN=Teclas). It is made once and kept in a PFX
/// file, so the fingerprint that phones check stays the same.
/// </summary>
internal static class AgentCertificate
{
    public static X509Certificate2 LoadOrCreate(string path)
    {
        if (!File.Exists(path)) File.WriteAllBytes(path, Create());
        return new X509Certificate2(path, string.Empty, X509KeyStorageFlags.Exportable);
    }

    private static byte[] Create()
    {
        var random = new SecureRandom();
        var keys = new RsaKeyPairGenerator();
        keys.Init(new KeyGenerationParameters(random, 2048));
        var pair = keys.GenerateKeyPair();
        var name = new X509Name("CN=Teclas");
        var generator = new X509V3CertificateGenerator();
        generator.SetSerialNumber(BigInteger.ProbablePrime(120, random));
        generator.SetIssuerDN(name);
        generator.SetSubjectDN(name);
        generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
        generator.SetNotAfter(DateTime.UtcNow.AddYears(20));
        generator.SetPublicKey(pair.Public);
        var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private, random));
        var store = new Pkcs12StoreBuilder().Build();
        store.SetKeyEntry("Teclas", new AsymmetricKeyEntry(pair.Private), [new X509CertificateEntry(certificate)]);
        using var stream = new MemoryStream();
        store.Save(stream, [], random);
        return stream.ToArray();
    }
}
