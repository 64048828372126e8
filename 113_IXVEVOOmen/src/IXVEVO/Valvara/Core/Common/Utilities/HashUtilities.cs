/*
 * Computes lowercase hexadecimal SHA-256 digests, either of a file's bytes or of a string's UTF-8
 * encoding. Both methods return an empty string instead of throwing. The file variant logs the
 * path and digest on success and only the error message on failure. The string variant logs the
 * full exception text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Logger;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class HashUtilities
    {
        public static string GenerateSha256(string fileName)
        {
            var result = string.Empty;
            try
            {
                using (var sha256 = SHA256.Create())
                {
                    using (var stream = File.OpenRead(fileName))
                    {
                        var hashBytes = sha256.ComputeHash(stream);
                        // Each byte becomes two lowercase hex digits, so the 32-byte digest yields
                        // 64 characters; for example, byte 0x0A appends "0a".
                        foreach (var t in hashBytes)
                        {
                            result += t.ToString("x2");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e.Message);
                // Any failure to open or read the file ends here, so callers must treat an empty
                // result as "no hash".
                return string.Empty;
            }

            OMENEventSource.Log.Info($"GenerateSha256: {fileName}={result}");

            return result;
        }

        public static string GetSHA256Hash(string input)
        {
            string hashString = string.Empty;
            try
            {
                // Null or empty input skips hashing and returns the empty string, not the digest
                // of zero bytes.
                if (!string.IsNullOrEmpty(input))
                {
                    var inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
                    using (var sha = new SHA256CryptoServiceProvider())
                    {
                        // BitConverter produces "AB-CD-..."; lowering the case and removing the
                        // dashes gives the same format that GenerateSha256 returns.
                        hashString = BitConverter.ToString(sha.ComputeHash(inputBytes)).ToLower().Replace("-", string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("GetSHA256Hash " + ex.ToString());
            }

            return hashString;
        }
    }
}
