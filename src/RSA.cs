/*
 * Extracts the RSA modulus and exponent from a Base64 public key in X.509 SubjectPublicKeyInfo
 * form, calling Mono.Security.ASN1 through reflection. Item 1 of the outer sequence is a bit
 * string whose first byte counts unused bits; dropping that byte leaves the inner sequence, whose
 * items 0 and 1 are the modulus and exponent.
 */
using System;
using System.Reflection;

class RSA{
    public static void SimpleParseASN1(string publicKey, ref byte[] modulus, ref byte[] exponent){
        byte[] data = Convert.FromBase64String(publicKey);

        // Type.GetType returns null when the type cannot be found, and GetConstructor then throws
        // NullReferenceException.
        System.Type asn1type = System.Type.GetType("Mono.Security.ASN1");
        ConstructorInfo ci = asn1type.GetConstructor(new Type[] { typeof(byte[]) });
        PropertyInfo valueProp = asn1type.GetProperty("Value");

        PropertyInfo itemProp = asn1type.GetProperty("Item");
        Object asn = ci.Invoke(new object[] { data });
        Object secsq = itemProp.GetValue(asn, new object[] { 1 });
        byte[] secsqvalue = (byte[]) valueProp.GetValue(secsq, null);
        byte[] secsqvalueFix = new byte[secsqvalue.Length - 1];
        Array.Copy(secsqvalue, 1, secsqvalueFix , 0, secsqvalue.Length - 1);
        asn = ci.Invoke(new object[] { secsqvalueFix });
        Object modulusasn = itemProp.GetValue(asn, new object[] { 0 });
        Object exponentasn = itemProp.GetValue(asn, new object[] { 1 });
        modulus = (byte[])valueProp.GetValue(modulusasn, null);
        exponent = (byte[])valueProp.GetValue(exponentasn, null);
    }
}
