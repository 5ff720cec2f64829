using System;
using System.Reflection;
class RSA {
    /// <summary>
    /// Reads the modulus and exponent from a Base64 public key by calling Mono.Security.ASN1
    /// through reflection. If that type cannot be found, GetType returns null and the next line
    /// throws.
    /// </summary>
    public static void SimpleParseASN1(string publicKey, ref byte[] modulus, ref byte[] exponent) {
        // Tell Mono to start using Mono.Security.ASN1
        var keyParsedToBytes = Convert.FromBase64String(publicKey);
        var asn1 = Type.GetType("Mono.Security.ASN1");
        var asnCtor = asn1.GetConstructor(new[] { typeof(Byte[]) });
        var valueProperty = asn1.GetProperty("Value");
        var itemProperty = asn1.GetProperty("Item");
        
        // Parse the ASN.1 Structure into Modulus and value
        var beginParsingResult = asnCtor.Invoke(new object[] { keyParsedToBytes });
        // Item 1 of the outer sequence is the bit string that wraps the key; item 0 is never read.
        var modulusAsn = itemProperty.GetValue(beginParsingResult, new object[] { 1 });
        var bitStringBytes = (byte[])valueProperty.GetValue(modulusAsn, null);
        // Often times there is a leading '00' byte in the bitStringBytes - skip it
        var sequenceBytes = new byte[bitStringBytes.Length - 1];
        // The first byte is always dropped, whether or not it is zero.
        Array.Copy(bitStringBytes, 1, sequenceBytes, 0, bitStringBytes.Length - 1);
        var seqParsed = asnCtor.Invoke(new object[] { sequenceBytes });
        // Inside the unwrapped sequence, item 0 is the modulus and item 1 the exponent.
        var modulusInt = itemProperty.GetValue(seqParsed, new object[] { 0 });
        var exponentInt = itemProperty.GetValue(seqParsed, new object[] { 1 });
        modulus = (byte[])valueProperty.GetValue(modulusInt, null);
        exponent = (byte[])valueProperty.GetValue(exponentInt, null);
    }
}
