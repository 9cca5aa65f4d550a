using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Security
{
    public static class Crypto
    {
        /// <summary>
        /// The hashed text is the version followed by the id string, all in one case, so "1.0" and
        /// the same id in different case give the same hash for a given lowerCase choice.
        /// </summary>
        public static bool GetVersionSHA1Hash(Guid dmId, string version, bool lowerCase, out byte[] hash)
        {
            try
            {
                var data = Encoding.UTF8;
                var str = lowerCase ? (version + dmId.AsString(false)).ToLower() : (version + dmId.AsString(false)).ToUpper();
                // Guards the concatenation result, though ToLower/ToUpper never return null here.
                var text = str ?? "";

                var bytes = data.GetBytes(text);
                // UTF-8 bytes of the text are hashed with SHA1 through CryptoService.
                hash = CryptoService.ComputeHash(System.Security.Cryptography.HashAlgorithmName.SHA1.Name, bytes);
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                hash = null;
                return false;
            }
        }

        /// <summary>
        /// Compute file's SHA256 hash
        /// </summary>
        /// <param name="path">file path of the file</param>
        /// <param name="hash">output hash in byte[]</param>
        /// <returns>If present, out value will contain the computed hash</returns>
        public static bool GetFileSHA256Hash(string path, out byte[] hash)
        {
            // A missing file is logged and reported as false rather than throwing.
            if(!File.Exists(path))
            {
                Logger.TraceSource.Error("FileNotFound: " + path);
                hash = null;
                return false;
            }

            try
            {         
                // FileShare.Read lets other readers keep the file open while it is hashed.
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (SHA256 sha256 = SHA256.Create())
                    {
                        hash = sha256.ComputeHash(fs);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                hash = null;
                return false;
            }
        }

        /// <summary>
        /// Verify if file and supplied hash value is equal.
        /// </summary>
        /// <param name="path">file path of the file</param>
        /// <param name="hash">hash input as byte[]</param>
        /// <returns>bool if hash input and file hash is equal</returns>
        public static bool VerifyFileSHA256(string path, byte[] hash)
        { 
            if (hash == null)
            {
                Logger.TraceSource.Error("Argument hash cannot be null!");
                return false;
            }

            if (!GetFileSHA256Hash(path, out var computedHash))
            {
                Logger.TraceSource.Error("Compute SHA256 failed. File: " + path);
                return false;
            }

            // Compares element by element, so hashes of different lengths are unequal.
            return computedHash.SequenceEqual( hash );            
        }
    }
}
