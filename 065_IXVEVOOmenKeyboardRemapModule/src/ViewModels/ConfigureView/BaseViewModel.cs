/*
 * Base for configure-view view models. It holds the remap model, the macro item type the view
 * handles, a current-view flag and a cached key. It also offers empty virtual hooks for event
 * wiring, focus changes, reset, key deletion and macro reload, which subclasses override.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapUtility;


namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels.ConfigureView
{
    public class BaseViewModel : MenuItem
    {
        public IKeyboardRemapModel Model { get; set; }

        /// <summary>
        /// Starts as NONE, but the constructor always overwrites it with the passed type.
        /// </summary>
        public MacroItemType DataType { get; set; } = MacroItemType.NONE;

        public bool IsCurrentView { get; set; }

        public KeyAssignedItem CacheKey { get; set; }

        public BaseViewModel(IKeyboardRemapModel model, MacroItemType type)
        {
            Model = model;
            DataType = type;
        }

        public virtual void RegisterEvent()
        {
        }
        public virtual void UnRegisterEvent()
        {
        }

        public virtual void ResetView()
        {
        }

        public virtual void OGHGotFocus()
        {
        }

        public virtual void OGHLostFocus()
        {
        }

        public virtual void DeleteKey()
        {
        }

        public virtual void ReloadMacroData()
        {
        }
    }
}
