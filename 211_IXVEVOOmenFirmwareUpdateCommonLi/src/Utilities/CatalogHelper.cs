/*
 * Checks a set of files on disk against a Windows signed catalog. ValidateCatalog reads the
 * catalog's path-to-hash map through the CryptCAT API in GetHashesFromCatalog and picks SHA1 or
 * SHA256 from the catalog version. It then hashes the files on disk with that same algorithm,
 * through CalculateHashesFromPath, ProcessPathFile and CalculateFileHash. The two maps are
 * compared by key and value. A matching SHA256 catalog is accepted only when its signer
 * certificate's public key equals one of the supplied Base64-encoded keys. Both maps use
 * case-insensitive relative paths as keys; disk hashes are upper-case hex strings.
 */
using System;
using static IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities.NativeMethods;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    /// <summary>
    /// Helpers to extract information from catalog file
    /// </summary>
    internal static class CatalogHelper
    {
        /// <summary>
        /// Catalog Version
        /// </summary>
        private static int catalogVersion1 = 0x100;
        /// <summary>
        /// Compared with CRYPTCATSTORE.dwPublicVersion in GetCatalogVersion: 0x200 maps to version
        /// 2 and 0x100 (or the literal 1) to version 1.
        /// </summary>
        private static int catalogVersion2 = 0x200;

        /// <summary>
        /// Hash Algorithms
        /// </summary>
        private static string HashAlgorithmSHA1 = "SHA1";
        /// <summary>
        /// Passed as the algorithm name to CryptCATAdminAcquireContext2, and compared in
        /// ValidateCatalog to decide whether the public-key check runs.
        /// </summary>
        private static string HashAlgorithmSHA256 = "SHA256";

        /// <summary>
        /// Get the catalog version for a given catalog.
        /// </summary>
        /// <param name="catalogHandle">catalog handle.</param>
        /// <returns>the catalog version for the given catalog</returns>
        private static int GetCatalogVersion(IntPtr catalogHandle)
        {
            // Stays -1 for an unrecognised dwPublicVersion; GetCatalogHashAlgorithm then yields an
            // empty string and ValidateCatalog returns false.
            int catalogVersion = -1;

            // Gets a pointer to the store structure behind the open catalog handle and marshals a
            // managed copy of it, only to read its version field.
            IntPtr catalogPtr = (IntPtr)CryptCATStoreFromHandle(catalogHandle);
            CRYPTCATSTORE cat = Marshal.PtrToStructure<CRYPTCATSTORE>(catalogPtr);
            if (cat.dwPublicVersion == (uint)catalogVersion2)
            {
                catalogVersion = 2;
            }
            else if (cat.dwPublicVersion == (uint)catalogVersion1
                || cat.dwPublicVersion == 1)
            {
                catalogVersion = 1;
            }
            else
            {
                CommonHelper.TraceLogError($"Catalog version is not valid.");
            }
            return catalogVersion;
        }

        /// <summary>
        /// Get catalog hash algorithm
        /// </summary>
        /// <param name="catalogVersion">catalog version</param>
        /// <returns>catalog hash algorithm</returns>
        private static string GetCatalogHashAlgorithm(int catalogVersion)
        {
            // An empty result marks an unknown version; ValidateCatalog tests for it with
            // IsNullOrEmpty and fails.
            string hashAlgorithm = string.Empty;

            if (catalogVersion == 1)
            {
                hashAlgorithm = HashAlgorithmSHA1;
            }
            else if(catalogVersion == 2)
            {
                hashAlgorithm = HashAlgorithmSHA256;
            }
            else
            {
                CommonHelper.TraceLogError($"Catalog algorithm is not valid.");
            }

            return hashAlgorithm;
        }

        /// <summary>
        /// Process filePath attribute in catalog.
        /// </summary>
        /// <param name="memberAttrInfo">CryptCATAttribute</param>
        /// <returns>Path</returns>
        internal static string ProcessFilePathAttributeInCatalog(IntPtr memberAttrInfo)
        {
            string filePath = string.Empty;
            CRYPTCATATTRIBUTE attr = Marshal.PtrToStructure<CRYPTCATATTRIBUTE>(memberAttrInfo);
            // Only attributes tagged "File" (any case) carry a path; any other attribute gives an
            // empty string, which every caller skips.
            if (attr.pwszReferenceTag.Equals("File", StringComparison.OrdinalIgnoreCase))
            {
                // cbValue is a byte count of UTF-16 text, so for example 12 bytes decode to 6
                // characters, the last being the terminator trimmed below.
                int length = (int)attr.cbValue;
                byte[] data = new byte[length];
                Marshal.Copy(attr.pbValue, data, 0, length);
                filePath = Encoding.Unicode.GetString(data);

                // Remove null unicode char
                filePath = filePath.TrimEnd('\0');
            }

            return filePath;
        }

        /// <summary>
        /// Calculate file hash
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <param name="hashAlgorithm">hash algorithm</param>
        /// <returns>file hash</returns>
        internal static string CalculateFileHash(string filePath, string hashAlgorithm)
        {
            // Stays empty only when an exception is caught after both handles were opened; the
            // explicit failures return null. Callers can therefore see null, empty or a hex
            // string.
            string fileHash = string.Empty;

            var catalogAdminHandler = IntPtr.Zero;

            // Binds the admin context to the named algorithm, so the hash computed below uses the
            // same algorithm as the catalog entries. It is released in the finally block or in the
            // else branch.
            if (!CryptCATAdminAcquireContext2(
                         ref catalogAdminHandler,
                         IntPtr.Zero,
                         hashAlgorithm,
                         IntPtr.Zero,
                         0))
            {
                CommonHelper.TraceLogError($"Unable to acquire a handle to a catalog administrator context for a given hash algorithm.");
                return null;
            }

            IntPtr handle = IntPtr.Zero;
            IntPtr pbHash = IntPtr.Zero;
            uint pcbHash = 0;

            uint GENERIC_READ = 0x80000000;
            uint OPEN_EXISTING = 3;
            // Share mode 0 asks for exclusive access; if the file cannot be opened, the result is
            // -1 and the else branch runs.
            handle = CreateFile(filePath, GENERIC_READ, 0, 0,
                OPEN_EXISTING, 0, IntPtr.Zero);

            if (handle != (IntPtr)(-1))
            {
                try
                {
                    // get the hash size
                    pcbHash = 0; 
                    pbHash = IntPtr.Zero; 
                    // This first call, with a null buffer, only reports the needed size in
                    // pcbHash. A return from here still runs the outer finally, which releases the
                    // context and the file handle.
                    if (!CryptCATAdminCalcHashFromFileHandle2(catalogAdminHandler, handle, ref pcbHash, pbHash, 0))
                    {
                        CommonHelper.TraceLogError($"Unable to create the hash for file.");
                        return null;
                    }

                    int length = (int)pcbHash;
                    // The buffer is freed in the inner finally, even when the second call fails
                    // and returns null.
                    pbHash = Marshal.AllocHGlobal(length);

                    try
                    {
                        // get the hash
                        if (!CryptCATAdminCalcHashFromFileHandle2(catalogAdminHandler, handle, ref pcbHash, pbHash, 0))
                        {
                            CommonHelper.TraceLogError($"Unable to create the hash for file.");
                            return null;
                        }

                        // convert hash bytes to string
                        byte[] data = new byte[length];
                        Marshal.Copy(pbHash, data, 0, length);
                        // BitConverter produces text like "AB-01"; removing the dashes gives
                        // "AB01". This upper-case form is compared case-sensitively with catalog
                        // values in CompareDictionaries.
                        fileHash = BitConverter.ToString(data).Replace("-", string.Empty);
                    }
                    catch (Exception ex) 
                    {
                        CommonHelper.TraceLogError(ex.Message);
                    }
                    finally
                    {
                        if (pbHash != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(pbHash);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonHelper.TraceLogError(ex.Message);
                }
                finally
                {
                    // Runs on every exit once the file is open, including the early returns inside
                    // the try blocks.
                    CryptCATAdminReleaseContext(
                    catalogAdminHandler,
                    0);
                    CloseHandle(handle);
                }
            }
            else
            {
                // The file never opened, so only the admin context needs releasing here.
                CryptCATAdminReleaseContext(catalogAdminHandler, 0);
                CommonHelper.TraceLogError($"Unable to read file to calculate its hash");
                return null;
            }

            return fileHash;
        }

        /// <summary>
        /// Get all Hashes from file signature catalog
        /// </summary>
        /// <param name="catalogFilePath">Catalog file path</param>
        /// <param name="catalogVersion">Catalog version</param>
        /// <returns></returns>
        internal static Dictionary<string, string> GetHashesFromCatalog(string catalogFilePath, out int catalogVersion)
        {
            // A failed open yields -1, which is compared below; in that case the method returns
            // null and catalogVersion stays 0.
            var hCatalog = CryptCATOpen(catalogFilePath, 0, IntPtr.Zero, 1, 0);
            var invalid = new IntPtr(-1);

            // Case-insensitive keys, the same comparer as the map built from disk, so path casing
            // does not affect the key match.
            var fileHashesFromCatalog = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            catalogVersion = 0; 

            if (hCatalog != invalid)
            {
                try
                {
                    // enumerate attributes
                    IntPtr pAttr = IntPtr.Zero;
                    // Each call passes the previous attribute to get the next one, until zero
                    // comes back. Catalog-level "File" paths are added with empty values, so on
                    // disk they match only files that ProcessPathFile recorded with an empty hash,
                    // that is, zero-length files.
                    do
                    {
                        pAttr = CryptCATEnumerateCatAttr(hCatalog, pAttr);
                        if (pAttr != IntPtr.Zero)
                        {
                            var catAttr = ProcessFilePathAttributeInCatalog(pAttr);
                            if (!string.IsNullOrEmpty(catAttr))
                            {
                                fileHashesFromCatalog.Add(catAttr, string.Empty);
                            }
                        }
                    } while (pAttr != IntPtr.Zero);

                    // Read after the catalog attributes. It decides whether SHA1 members are
                    // skipped below and which algorithm ValidateCatalog hashes with.
                    catalogVersion = GetCatalogVersion(hCatalog);

                    // enumerate all objects in the catalog
                    IntPtr pCatalogMember = IntPtr.Zero;
                    // Members are enumerated the same way, with the previous member pointer passed
                    // in until zero is returned.
                    do
                    {
                        pCatalogMember = CryptCATEnumerateMember(hCatalog, pCatalogMember);
                        if (pCatalogMember != IntPtr.Zero)
                        {
                            CRYPTCATMEMBER _catalogMember = Marshal.PtrToStructure<CRYPTCATMEMBER>(pCatalogMember);
                            // The member's indirect data holds the OID of the digest algorithm
                            // used for that entry.
                            SIP_INDIRECT_DATA sipData = Marshal.PtrToStructure<SIP_INDIRECT_DATA>(_catalogMember.pIndirectData);

                            // We do not need to handle SHA1, because they should be included in SHA256
                            if (catalogVersion == 2 &&
                                (sipData.DigestAlgorithm.pszObjId.Equals(new Oid("SHA1").Value, StringComparison.OrdinalIgnoreCase)))
                            {
                                // In a do-while, continue jumps to the loop test; that test still
                                // holds for this non-zero member, so enumeration moves on to the
                                // next member.
                                continue;
                            }

                            // enumerate attributes of the catalog member
                            var path = string.Empty;
                            IntPtr pMemberAttr = IntPtr.Zero;
                            // Takes the first member attribute that yields a non-empty "File"
                            // path; the break leaves only this inner loop.
                            do
                            {
                                pMemberAttr = CryptCATEnumerateAttr(hCatalog, pCatalogMember, pMemberAttr);
                                if (pMemberAttr != IntPtr.Zero)
                                {
                                    path = ProcessFilePathAttributeInCatalog(pMemberAttr);
                                    if(!string.IsNullOrEmpty(path))
                                    {
                                        break;
                                    }
                                }
                            } while (pMemberAttr != IntPtr.Zero);

                            if (string.IsNullOrEmpty(path))
                            {
                                CommonHelper.TraceLogError($"Unable to open catalog file !");
                                // A member with no File path aborts the whole read with null,
                                // after the finally closes the catalog, so ValidateCatalog fails.
                                return null;
                            }

                            // Members whose path ends in .json (any case) are not added. The value
                            // stored is the member's reference tag, which CompareDictionaries
                            // treats as the expected hash. Add throws on a path already present,
                            // for example one from a catalog-level attribute; the exception
                            // reaches ValidateCatalog's catch.
                            var extension = Path.GetExtension(path).ToLower();
                            if (extension != ".json")
                            {
                                fileHashesFromCatalog.Add(path, _catalogMember.pwszReferenceTag);
                            }
                        }
                    } while (pCatalogMember != IntPtr.Zero);
                }
                finally
                {
                    // Closes the catalog on every exit from the try, including the null return and
                    // exceptions.
                    CryptCATClose(hCatalog);
                }
            }
            else
            {
                CommonHelper.TraceLogError($"Unable to open catalog file !");
                return null;
            }
            return fileHashesFromCatalog;
        }

        /// <summary>
        /// Process path file
        /// </summary>
        /// <param name="fileToHash">file information</param>
        /// <param name="dirInfo">directory information</param>
        /// <param name="hashAlgorithm">hash algorithm</param>
        /// <param name="fileHashes">file hash</param>
        internal static void ProcessPathFile(FileInfo fileToHash, DirectoryInfo dirInfo, string hashAlgorithm, ref Dictionary<string, string> fileHashes)
        {
            // The key must line up with the catalog's File paths. With a folder, it is the path
            // relative to that folder: C:\pkg\sub\a.bin under C:\pkg gives "sub\a.bin". Without a
            // folder, it is the bare file name.
            string fileName = string.Empty;
            if (dirInfo != null)
            {
                fileName = fileToHash.FullName.Substring(dirInfo.FullName.Length).TrimStart('\\');
            }
            else
            {
                fileName = fileToHash.Name;
            }

            string fileHash = string.Empty;
            // Zero-length files are never opened and keep an empty hash, which matches
            // catalog-level entries stored with empty values. A null from CalculateFileHash is
            // stored as is.
            if (fileToHash.Length != 0)
            {
                fileHash = CalculateFileHash(fileToHash.FullName, hashAlgorithm);
            }
            // Add throws on a repeated key, for example the same relative name under two folder
            // paths; the exception propagates to ValidateCatalog.
            fileHashes.Add(fileName, fileHash);
        }

        /// <summary>
        ///  Calculate Hashes From Path
        /// </summary>
        /// <param name="folderPaths">folder path</param>
        /// <param name="catalogFilePath">catalog file path</param>
        ///  <param name="hashAlgorithm">hash algorithm</param>
        /// <returns>File hashes</returns>
        internal static Dictionary<string, string> CalculateHashesFromPath(Collection<string> folderPaths, string catalogFilePath, string hashAlgorithm)
        {
            Dictionary<string, string> fileHashes = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            foreach (string path in folderPaths)
            {
                if (Directory.Exists(path))
                {
                    foreach (string pathFile in Directory.EnumerateFiles(path, "*.*", SearchOption.AllDirectories))
                    {
                        // The catalog file itself is skipped only when the enumerated path text
                        // equals catalogFilePath, ignoring case.
                        if (!string.Equals(pathFile, catalogFilePath, StringComparison.OrdinalIgnoreCase))
                            ProcessPathFile(new FileInfo(pathFile), new DirectoryInfo(path), hashAlgorithm, ref fileHashes);
                    }
                }
                else if (File.Exists(path))
                {
                    // A plain file path is keyed by its name alone; paths that are neither a
                    // folder nor a file are skipped, so the catalog entries for them end up
                    // unmatched.
                    ProcessPathFile(new FileInfo(path), null, hashAlgorithm, ref fileHashes);
                }
            }
            return fileHashes;
        }

        /// <summary>
        /// Compare Dictionaries
        /// </summary>
        /// <param name="catalogItems">catalog item</param>
        /// <param name="pathItems">path item</param>
        /// <returns>Compare Result</returns>
        internal static bool CompareDictionaries(Dictionary<string, string> catalogItems, Dictionary<string, string> pathItems)
        {
            // The result is true only when both key sets are equal (ignoring case) and every
            // shared key has an equal value. An empty pair of maps compares equal.
            bool isEqual = true;
            var pathItemKeyList = pathItems.Keys.ToList();
            var catalogItemKeyList = catalogItems.Keys.ToList();

            // Include item on local path not include item in catalog
            var addKeyList = pathItemKeyList.Except(catalogItemKeyList, StringComparer.CurrentCultureIgnoreCase).ToList();

            // Include Item in catalog not include item on local path
            var removeKeyList = catalogItemKeyList.Except(pathItemKeyList, StringComparer.CurrentCultureIgnoreCase).ToList();
            // Any key present on only one side makes the result false, even if all shared values
            // match.
            if (addKeyList.Count != 0 || removeKeyList.Count != 0)
            {
                // not Equal
                isEqual = false;
            }

            // check common items (same file name)
            foreach (var catalogItem in catalogItems)
            {
                var catalogItemValue = catalogItems[catalogItem.Key];
                if (pathItems.ContainsKey(catalogItem.Key))
                {
                    // string.Equals here is ordinal and case-sensitive, so "ab01" on one side does
                    // not match "AB01" on the other.
                    if (pathItems[catalogItem.Key].Equals(catalogItemValue) == false)
                    {
                        // not Equal
                        isEqual = false;
                    }
                }
            }

            return isEqual;
        }

        /// <summary>
        /// Validate Signature of Catalog
        /// </summary>
        /// <param name="signedFileNames">Signed File Names</param>
        /// <param name="catalogFileName">Catalog file</param>
        /// <param name="publicKeys">public key element array</param>
        /// <returns>validation is ok or not</returns>
        internal static bool ValidateCatalog(Collection<string> signedFileNames, string catalogFileName, string[] publicKeys)
        {
            // Returns true only for a SHA256 catalog whose hashes all match and whose signer key
            // is in publicKeys. A matching SHA1 catalog still ends in false, and any exception
            // also gives false.
            try
            {
                int catalogVersion = 0;
                // A null map means the catalog could not be opened or a member lacked a File path.
                Dictionary<string, string> fileHashesFromCatalog = GetHashesFromCatalog(catalogFileName, out catalogVersion);
                if (fileHashesFromCatalog == null)
                {
                    CommonHelper.TraceLogError($"Get digest failed from " + catalogFileName);
                    return false;
                }

                // The version read from the catalog selects SHA1 or SHA256; an unknown version
                // gives an empty name and stops here.
                string hashAlgorithm = GetCatalogHashAlgorithm(catalogVersion);
                if(string.IsNullOrEmpty(hashAlgorithm))
                {
                    return false;
                }

                // The disk files are hashed with the catalog's own algorithm, so the values are
                // comparable with the catalog tags.
                var fileHashesFromPath = CalculateHashesFromPath(signedFileNames, catalogFileName, hashAlgorithm);

                // Within this method, only Status, HashAlgorithm and Signature of this object feed
                // the check below.
                var info = new CatalogInformation();
                info.CatalogItems = fileHashesFromCatalog;
                info.PathItems = fileHashesFromPath;

                bool isEqual = CompareDictionaries(fileHashesFromCatalog, fileHashesFromPath);

                info.Status = isEqual ? CatalogValidationStatus.Valid : CatalogValidationStatus.ValidationFailed;

                info.HashAlgorithm = hashAlgorithm;

                // SignatureHelper reads the catalog's signature; its signer certificate is used
                // for the key comparison below.
                info.Signature = SignatureHelper.GetSignature(catalogFileName, null);

                // Check Catalog file backward compatible
                if (info.HashAlgorithm == HashAlgorithmSHA256 && info.Status == CatalogValidationStatus.Valid)
                {
                    foreach(var publicKey in publicKeys)
                    {
                        // Check certificate public key from catalog
                        var rootpublicKey = Encoding.UTF8.GetString(Convert.FromBase64String(publicKey));
                        // Each key is Base64-decoded and read as UTF-8 text, then compared,
                        // ignoring case, with the certificate's public key as a hex string.
                        // Invalid Base64 throws and ends in false.
                        if (info.Signature.SignerCertificate.GetPublicKeyString().ToLower() == rootpublicKey.ToLower())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception on the way, including Add on duplicate keys or a null hash during
                // comparison, is logged and turns into false.
                CommonHelper.TraceLogError(string.Format($"Verify the IXVEVO signature failed."));
            }

            return false;
        }

    }
}
