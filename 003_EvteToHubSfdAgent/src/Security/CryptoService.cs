/*
 * Computes or checks the hash of a byte array by looking the algorithm up by name through
 * HashAlgorithm.Create, and disposes the instance after each call.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace EvteTo.Hub.SfdAgent.Security
{
    public static class CryptoService
    {
        public static bool VerifyHash(string algorithmName, byte[] data, byte[] hash)
        {
            using (var hashAlgorithm = CreateHashAlgorithm(algorithmName))
            {
                // True only when the recomputed digest and the given hash have the same length and
                // the same bytes in the same order.
                return hashAlgorithm.ComputeHash(data).SequenceEqual(hash);
            }
        }

        public static byte[] ComputeHash(string algorithmName, byte[] data)
        {
            using (var hashAlgorithm = CreateHashAlgorithm(algorithmName))
            {
                return hashAlgorithm.ComputeHash(data);
            }
        }

        private static HashAlgorithm CreateHashAlgorithm(string hashName)
        {          
            return HashAlgorithm.Create(hashName);
        }
    }
}
