/*
 * Gives every IStorage member a do-nothing default so that a subclass overrides only what it
 * supports. Setters, GetValue, GetValueKind and IsExist report failure or absence, deletes report
 * success, listings return null and Dispose does nothing. CopySubkey is the only logic here, and
 * it works purely through the virtual members.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Common.Storage
{
    public class StorageBase : IStorage, IDisposable
    {
        public virtual bool CreateSubKey(string SubKey)
        { return false; }

        public virtual bool SetValue(string key, object value)
        {
            return false;
        }

        public virtual bool SetValue(string subKey, string key, object value)
        {
            return false;
        }

        public virtual bool SetValue(string subKey, string key, object value, RegistryValueKind valueKind)
        {
            return false;
        }

        public virtual object GetValue(string key)
        {
            return null;
        }

        public virtual object GetValue(string subKey, string key)
        {
            return null;
        }

        public virtual RegistryValueKind GetValueKind(string subKey, string key)
        {
            return RegistryValueKind.None;
        }

        public virtual bool DeleteValue(string key)
        {
            return true;
        }

        public virtual bool DeleteValue(string subKey, string key)
        {
            return true;
        }

        public virtual bool DeleteSubKey(string folder)
        {
            return true;
        }

        public virtual bool DeleteSubKey(string subKey, string key)
        {
            return true;
        }

        public virtual bool IsExist(string key)
        {
            return false;
        }

        public virtual bool IsExist(string subKey, string key)
        {
            return false;
        }

        public virtual void Dispose()
        {

        }

        public virtual string[] GetSubKeyNames() { return null; }

        public virtual string[] GetSubKeyNames(string subKey) { return null; }

        public virtual string[] GetValueNames() { return null; }

        public virtual string[] GetValueNames(string subKey) { return null; }

        /// <summary>
        /// Copies values first, then for each child creates the target child and recurses. For
        /// example, source A with value v and child B gives SetValue(C, v, …), CreateSubKey(C\B)
        /// and CopySubkey(A\B, C\B). Value kinds are not carried over: the target gets whatever
        /// SetValue picks for the object read. It needs overrides whose listings return arrays,
        /// since the null defaults would throw in foreach.
        /// </summary>
        public virtual void CopySubkey(string srcSubKey, string dstSubKey)
        {
            foreach (string name in GetValueNames(srcSubKey))
            {
                SetValue(dstSubKey, name, GetValue(srcSubKey, name));
            }

            foreach (string child in GetSubKeyNames(srcSubKey))
            {
                // Path.Combine joins with a backslash, which matches registry path syntax.
                string srcChild = Path.Combine(srcSubKey, child);
                string dstChild = Path.Combine(dstSubKey, child);
                CreateSubKey(dstChild);
                CopySubkey(srcChild, dstChild);
            }
        }
    }
}
