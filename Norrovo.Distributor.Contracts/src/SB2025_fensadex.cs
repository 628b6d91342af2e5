/*
 * Builds a dictionary of encoded byte arrays that describe a product request. It covers the
 * product code, the signature and its version, the vendor, name and version, the current user and
 * domain, an optional usage period and amount, the evaluation flag and a checkout id. Each field
 * is encoded by oia, oib or oic, several of them twice under separate keys, and a final pass runs
 * every value through oie. ohy makes the same call with an empty checkout id, and the nested
 * SK2025_fensadex XORs a byte with its key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class SB2025_fensadex
{
    public sealed class SK2025_fensadex
    {
        public byte ace;

        public SK2025_fensadex()
        {
        }

        /// <summary>
        /// XOR with the same ace undoes itself. For example, v = 0x5A with ace = 0x0F gives 0x55,
        /// and applying it to 0x55 gives 0x5A again.
        /// </summary>
        public byte hnv(byte v)
        {
            return (byte)(v ^ ace);
        }
    }

    public static IDictionary<string, byte[]> ohy(string productCode, Tuple<string, string> productSignature, Tuple<string, string, string> productType, bool isEval, Tuple<string, int> usage)
    {
        return ohz(productCode, productSignature, productType, isEval, usage, String.Empty);
    }
    
    public static IDictionary<string, byte[]> ohz(string productCode, Tuple<string, string> productSignature, Tuple<string, string, string> productType, bool isEval, Tuple<string, int> usage, string checkoutId)
    {
        // Reading the tuple items throws NullReferenceException when productType or
        // productSignature is null, before any encoding runs.
        var productVendor = productType.Item1;
        var productName = productType.Item2;
        var productVersion = productType.Item3;
        var signature = productSignature.Item1;
        var signatureVersion = productSignature.Item2;

        // The initializer holds twelve entries. User name and domain are read from Environment at
        // call time, so the result depends on the account running the code.
        var encoding = new Dictionary<string, byte[]>
        {
            {"35a5f1d7b06d42efbad339ac16844c32", oia(productCode, "")},
            {"c5a3a9b4e4e242c996134fc746291c5c", oib(signature, "")},
            {"65a9f3f74d9c4413acffa15dc16157b3", oic(Environment.UserName)},
            {"57f64512e33e47cbac1e1580fe7bb998", oia(Environment.UserName, "e74238d3cd2f4ed6aa9da09eb964d8b1")},
            {"43d05b43ca0a4de38fa73c2bc88af4be", oic(Environment.UserDomainName)},
            {"56c9ddbc58c44911900cca2fdeca7f6a", oia(Environment.UserDomainName, "d275f82a8fe7499d9e18ef1a35db0822")},
            {"e9678e9483f04db987d66967c7adbc94", oic(signatureVersion)},
            {"7435617b663e43eda05a7773cb37b982", oia(signatureVersion, "")},
            {"bbd3ff5552da4848acc410d709819851", oic(productVendor)},
            {"8e734fcdcf5940e0adc50c993f397af5", oic(productName)},
            {"55339e37d96c4e64b8a5e56b9b88d93b", oic(productVersion)},
            {"8079cccae99446f8bee43aB24432be73", oic(checkoutId)}
        };

        // A null usage skips these four entries, giving 13 entries in all instead of 17.
        if (usage != null)
        {
            var period = usage.Item1;
            // Invariant formatting keeps the number independent of the current culture; for
            // example, -5 always becomes "-5".
            var value = usage.Item2.ToString(CultureInfo.InvariantCulture);

            encoding.Add("3e73bd6ae0034c53b6b873e18279090b", oia(period, ""));
            encoding.Add("e560f1a0941c43fd8312a5a2b533fd25", oic(period));
            encoding.Add("6ffd988e0ad945ae95358e4c19ef50dd", oic(value));
            encoding.Add("42424a2abca244a6b7129dc3e5432018", oia(value, ""));
        }

        // This entry is added whatever usage is. Bool formatting ignores the provider and yields
        // "True" or "False", and Add would throw ArgumentException if a key were repeated.
        encoding.Add("ef2c3ffa76cb457784101f0530a60e4c", oic(isEval.ToString(CultureInfo.InvariantCulture)));

        // The keys are copied to an array first so values can be overwritten inside the loop
        // without changing the collection being enumerated. Each value goes through oie exactly
        // once.
        foreach (var key in encoding.Keys.ToArray())
        {
            encoding[key] = oie(encoding[key]);
        }
        return encoding;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static byte[] oia(string p, string q)
    {
        object[] a = new object[2];
        a[0] = p;
        a[1] = q;
        return (byte[])(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)null, "19cf9383f3864954a07949605c8477b6", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static byte[] oib(string r, string s)
    {
        object[] a = new object[2];
        a[0] = r;
        a[1] = s;
        return (byte[])(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)null, "81958efa492b402596934667dcebcd39", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static byte[] oic(string t)
    {
        object[] a = new object[1];
        a[0] = t;
        return (byte[])(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)null, "be8b1e5b65ab41c280e1012778d91717", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static byte[] oie(byte[] u)
    {
        object[] a = new object[1];
        a[0] = u;
        return (byte[])(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)null, "1667bbb9b2384514bd533717657979a9", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }
}
