/*
 * The contract a keyboard remap model meets. It exposes the macro list and lookup tables, links
 * keys to macros, saves or removes macros, starts and stops remapping, and syncs data. What the
 * bool results mean is left to each implementation.
 */
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using System.Collections.Generic;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public interface IKeyboardRemapModel
    {
        List<MacroItem> MacroList { get; }
        void ReloadMacroList();
        int LanguageCode { get; set; }

        Dictionary<int, MacroItem> LinkTable { get; }
        Dictionary<string, MacroItem> MacroTable { get; }
        Dictionary<string, MacroItem> SpecialKeyTable { get; }
        void ReloadLinkTable();

        bool AddLink(KeyAssignedItem linkItem, MacroItem linkMacro);
        bool DeleteLink(KeyAssignedItem linkItem);
        bool ClearAllLinks();

        bool SaveMacro(MacroItem macro);
        bool RemoveMacro(MacroItem macro);
        void StartRemap();
        void StopRemap();

        void SyncData();
    }
}
