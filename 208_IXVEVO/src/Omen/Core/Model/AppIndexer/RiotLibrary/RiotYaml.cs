/*
 * Deserialization target for a YAML settings document. YamlDotNet maps each snake_case key to the
 * property named by its YamlMember alias.
 */
using Newtonsoft.Json.Linq;
using YamlDotNet.Serialization;

namespace IXVEVO.Omen.Core.Model.AppIndexer.RiotLibrary
{
    internal class RiotYaml
    {
        /// <summary>
        /// Keys missing from the document leave booleans false and strings null.
        /// </summary>
        [YamlMember(Alias = "auto_patching_enabled_by_player")]
        public bool AutoPatchingEnabledByPlayer { get; set; }

        /// <summary>
        /// The object-typed members take nested content without a fixed shape, so callers must
        /// inspect their runtime type.
        /// </summary>
        [YamlMember(Alias = "dependencies")]
        public object Dependencies { get; set; }

        [YamlMember(Alias = "locale_data")]
        public object LocaleData { get; set; }

        [YamlMember(Alias = "patching_policy")]
        public string PatchingPolicy { get; set; }

        [YamlMember(Alias = "patchline_patching_ask_policy")]
        public string PatchlinePatchingAskPolicy { get; set; }

        [YamlMember(Alias = "product_install_full_path")]
        public string ProductInstallFullPath { get; set; }

        [YamlMember(Alias = "product_install_root")]
        public string ProductInstallRoot { get; set; }

        [YamlMember(Alias = "settings")]
        public object Settings { get; set; }

        [YamlMember(Alias = "shortcut_name")]
        public string ShortcutName { get; set; }

        [YamlMember(Alias = "should_repair")]
        public bool ShouldRepair { get; set; }
    }
}
