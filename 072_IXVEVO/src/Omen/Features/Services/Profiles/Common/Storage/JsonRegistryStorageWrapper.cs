using Ixvevo.Omen.SDKs;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructure;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.Storage
{
    /// <summary>
    /// Shows the profiles of a profile provider as registry-style keys. A key
    /// OmenProfile\&lt;userId&gt;\&lt;profileId&gt;\&lt;moduleId&gt;\... is the feature of that module
    /// whose name is the whole key path, and each value is kept in it as { name: "Kind+data" }
    /// (the form the registry import and the cloud exchange use).
    /// </summary>
    public class JsonRegistryStorageWrapper
    {
        private const string TYPE_DELIMITER = "+";
        private const string PROFILE_METADATA_MODULE = "Profile";
        private readonly IProfileProvider _profileProvider;

        public JsonRegistryStorageWrapper(IProfileProvider profileProvider)
        {
            _profileProvider = profileProvider;
        }

        public bool CreateSubKey(string subKey)
        {
            return Update(subKey, feature => true);
        }

        public bool SetValue(string subKey, string key, object value)
        {
            RegistryValueKind kind = value is int ? RegistryValueKind.DWord
                : value is long ? RegistryValueKind.QWord
                : value is byte[] ? RegistryValueKind.Binary
                : RegistryValueKind.String;
            return SetValue(subKey, key, value, kind);
        }

        public bool SetValue(string subKey, string key, object value, RegistryValueKind valueKind)
        {
            string data = Enum.GetName(typeof(RegistryValueKind), valueKind) + TYPE_DELIMITER
                + (value is byte[] bytes ? Convert.ToBase64String(bytes) : Convert.ToString(value));
            return Update(subKey, feature =>
            {
                RemoveValue(feature, key);
                feature.Data.Add(new Dictionary<string, object> { { key, data } });
                return true;
            });
        }

        public object GetValue(string subKey, string key)
        {
            string data = FindValue(subKey, key);
            if (data == null)
            {
                return null;
            }
            RegistryValueKind kind = KindOf(data);
            string text = data.Substring(data.IndexOf(TYPE_DELIMITER) + TYPE_DELIMITER.Length);
            switch (kind)
            {
                case RegistryValueKind.Binary:
                    return Convert.FromBase64String(text);
                case RegistryValueKind.DWord:
                    return int.Parse(text);
                case RegistryValueKind.QWord:
                    return long.Parse(text);
                default:
                    return text;
            }
        }

        public RegistryValueKind GetValueKind(string subKey, string key)
        {
            string data = FindValue(subKey, key);
            return data == null ? RegistryValueKind.Unknown : KindOf(data);
        }

        public bool IsExist(string subKey, string key)
        {
            return FindValue(subKey, key) != null;
        }

        public bool DeleteValue(string subKey, string key)
        {
            return Update(subKey, feature => RemoveValue(feature, key));
        }

        /// <summary>
        /// Deletes subKey\key with everything below it; on a profile key this deletes the profile.
        /// </summary>
        public bool DeleteSubKey(string subKey, string key)
        {
            string path = Trim(System.IO.Path.Combine(subKey, key));
            string[] parts = path.Split('\\');
            if (parts.Length == 3)
            {
                return _profileProvider.DeleteProfile(parts[1], parts[2]);
            }
            Profile profile = parts.Length > 3 ? _profileProvider.GetProfile(parts[1], parts[2]) : null;
            if (profile?.ProfileModules == null)
            {
                return false;
            }
            foreach (IProfileSingleModule module in profile.ProfileModules.Where(m => m.Module.Equals(parts[3], StringComparison.OrdinalIgnoreCase)).ToList())
            {
                if (parts.Length == 4)
                {
                    profile.ProfileModules.Remove(module);
                    continue;
                }
                foreach (IModuleFeature feature in (module.ModuleValues ?? new List<IModuleFeature>()).Where(f => IsAtOrBelow(f.Feature, path)).ToList())
                {
                    module.ModuleValues.Remove(feature);
                }
            }
            return _profileProvider.UpdateProfile(parts[1], profile);
        }

        public string[] GetSubKeyNames(string subKey)
        {
            string path = Trim(subKey);
            string[] parts = path.Split('\\');
            if (parts.Length == 2)
            {
                return _profileProvider.GetAllProfiles(parts[1])?.Profiles?.Select(p => p.ProfileID).ToArray() ?? new string[0];
            }
            IList<IProfileSingleModule> modules = parts.Length > 2 ? _profileProvider.GetProfile(parts[1], parts[2])?.ProfileModules : null;
            if (modules == null)
            {
                return new string[0];
            }
            if (parts.Length == 3)
            {
                return modules.Select(m => m.Module).ToArray();
            }
            return modules.Where(m => m.Module.Equals(parts[3], StringComparison.OrdinalIgnoreCase))
                .SelectMany(m => m.ModuleValues ?? new List<IModuleFeature>())
                .Where(f => f.Feature.StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase))
                .Select(f => f.Feature.Substring(path.Length + 1).Split('\\')[0])
                .Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>
        /// The names of the values kept on subKey; with includeSubKeys also those of the keys below.
        /// </summary>
        public string[] GetValueNames(string subKey, bool includeSubKeys)
        {
            string path = Trim(subKey);
            return GetFeatures(path)
                .Where(f => includeSubKeys ? IsAtOrBelow(f.Feature, path) : f.Feature.Equals(path, StringComparison.OrdinalIgnoreCase))
                .SelectMany(f => f.Data ?? new List<IDictionary<string, object>>())
                .SelectMany(d => d.Keys).Distinct().ToArray();
        }

        /// <summary>
        /// Copies the settings under srcSubKey to dstSubKey. The profile metadata module is not
        /// copied, so the destination keeps its own id and name.
        /// </summary>
        public void CopySubkey(string srcSubKey, string dstSubKey)
        {
            string src = Trim(srcSubKey);
            string dst = Trim(dstSubKey);
            List<IModuleFeature> sources = GetFeatures(src).Where(f => IsAtOrBelow(f.Feature, src)
                && !f.Feature.Split('\\')[3].Equals(PROFILE_METADATA_MODULE, StringComparison.OrdinalIgnoreCase)).ToList();
            string[] dstParts = dst.Split('\\');
            if (sources.Count == 0 || dstParts.Length < 3)
            {
                return;
            }
            Profile profile = _profileProvider.GetProfile(dstParts[1], dstParts[2]) ?? new Profile(dstParts[2], new List<IProfileSingleModule>());
            foreach (IModuleFeature source in sources)
            {
                IModuleFeature target = FindFeature(profile, dst + source.Feature.Substring(src.Length), true);
                target.Data = source.Data.Select(d => (IDictionary<string, object>)new Dictionary<string, object>(d)).ToList();
            }
            _profileProvider.UpdateProfile(dstParts[1], profile);
        }

        private bool Update(string subKey, Func<IModuleFeature, bool> change)
        {
            string path = Trim(subKey);
            string[] parts = path.Split('\\');
            if (parts.Length < 4)
            {
                return false;
            }
            Profile profile = _profileProvider.GetProfile(parts[1], parts[2]) ?? new Profile(parts[2], new List<IProfileSingleModule>());
            return change(FindFeature(profile, path, true)) && _profileProvider.UpdateProfile(parts[1], profile);
        }

        private string FindValue(string subKey, string key)
        {
            string path = Trim(subKey);
            return GetFeatures(path).Where(f => f.Feature.Equals(path, StringComparison.OrdinalIgnoreCase))
                .SelectMany(f => f.Data ?? new List<IDictionary<string, object>>())
                .Where(d => d.ContainsKey(key)).Select(d => Convert.ToString(d[key])).FirstOrDefault();
        }

        /// <summary>
        /// All features of the module named by path (empty when path is above module level).
        /// </summary>
        private IEnumerable<IModuleFeature> GetFeatures(string path)
        {
            string[] parts = path.Split('\\');
            if (parts.Length < 4)
            {
                return Enumerable.Empty<IModuleFeature>();
            }
            IList<IProfileSingleModule> modules = _profileProvider.GetProfile(parts[1], parts[2])?.ProfileModules ?? new List<IProfileSingleModule>();
            return modules.Where(m => m.Module.Equals(parts[3], StringComparison.OrdinalIgnoreCase))
                .SelectMany(m => m.ModuleValues ?? new List<IModuleFeature>()).ToList();
        }

        private static IModuleFeature FindFeature(Profile profile, string path, bool create)
        {
            string moduleId = path.Split('\\')[3];
            profile.ProfileModules = profile.ProfileModules ?? new List<IProfileSingleModule>();
            IProfileSingleModule module = profile.ProfileModules.FirstOrDefault(m => m.Module.Equals(moduleId, StringComparison.OrdinalIgnoreCase));
            if (module == null)
            {
                module = new ProfileSingleModule(moduleId, new List<IModuleFeature>());
                profile.ProfileModules.Add(module);
            }
            module.ModuleValues = module.ModuleValues ?? new List<IModuleFeature>();
            IModuleFeature feature = module.ModuleValues.FirstOrDefault(f => f.Feature.Equals(path, StringComparison.OrdinalIgnoreCase));
            if (feature == null && create)
            {
                feature = new ModuleFeature(path);
                module.ModuleValues.Add(feature);
            }
            return feature;
        }

        private static bool RemoveValue(IModuleFeature feature, string key)
        {
            feature.Data = feature.Data ?? new List<IDictionary<string, object>>();
            List<IDictionary<string, object>> found = feature.Data.Where(d => d.ContainsKey(key)).ToList();
            foreach (IDictionary<string, object> entry in found)
            {
                feature.Data.Remove(entry);
            }
            return found.Count > 0;
        }

        private static RegistryValueKind KindOf(string data)
        {
            int index = data.IndexOf(TYPE_DELIMITER);
            return index > 0 && Enum.TryParse(data.Substring(0, index), out RegistryValueKind kind) ? kind : RegistryValueKind.String;
        }

        private static bool IsAtOrBelow(string feature, string path)
        {
            return feature.Equals(path, StringComparison.OrdinalIgnoreCase) || feature.StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase);
        }

        private static string Trim(string subKey)
        {
            return (subKey ?? string.Empty).Trim('\\');
        }
    }
}
