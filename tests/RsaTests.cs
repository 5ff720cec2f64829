/*
 * Checks RSA.SimpleParseASN1 against a public key that the test wraps in DER by hand. A new
 * 1024-bit key's modulus and exponent go into INTEGERs inside a SEQUENCE. That SEQUENCE is placed
 * in a BIT STRING after an algorithm SEQUENCE. The outer SEQUENCE is Base64 encoded and passed to
 * the parser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Xunit;

public class RsaTests
{
    /// <summary>
    /// Encodes one DER element as the tag, the length and the concatenated parts. Lengths below 128
    /// use one byte. Larger lengths use 0x80 plus the count of big-endian length bytes, followed by
    /// those bytes; for example, 140 content bytes give 0x81 0x8C on a little-endian platform.
    /// </summary>
    static byte[] Der(byte tag, params byte[][] parts)
    {
        byte[] content = parts.SelectMany(p => p).ToArray();
        List<byte> der = new List<byte> { tag };
        if (content.Length < 128)
        {
            der.Add((byte)content.Length);
        }
        else
        {
            byte[] length = BitConverter.GetBytes(content.Length).Reverse().SkipWhile(b => b == 0).ToArray();
            der.Add((byte)(0x80 | length.Length));
            der.AddRange(length);
        }
        der.AddRange(content);
        return der.ToArray();
    }

    [Fact]
    public void SimpleParseASN1ReadsModulusAndExponentOfAPublicKey()
    {
        RSAParameters key = new RSACryptoServiceProvider(1024).ExportParameters(false);
        // The leading zero byte keeps the INTEGER positive, because a 1024-bit modulus always has
        // its top bit set.
        byte[] rsaKey = Der(0x30, Der(0x02, new byte[] { 0 }.Concat(key.Modulus).ToArray()), Der(0x02, key.Exponent));
        byte[] algorithm = Der(0x30, Der(0x06, new byte[] { 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x01, 0x01 }), new byte[] { 0x05, 0x00 });
        // The BIT STRING content begins with a zero byte, which is the count of unused bits.
        byte[] publicKey = Der(0x30, algorithm, Der(0x03, new byte[] { 0 }, rsaKey));

        byte[] modulus = null;
        byte[] exponent = null;
        global::RSA.SimpleParseASN1(Convert.ToBase64String(publicKey), ref modulus, ref exponent);

        // Leading zeros are stripped before comparing, so the parser may return the modulus with
        // or without the sign byte.
        Assert.Equal(key.Modulus, modulus.SkipWhile(b => b == 0).ToArray());
        Assert.Equal(key.Exponent, exponent);
    }
}
