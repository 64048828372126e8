/*
 * Base model for a macro-capable mouse. It holds the device type, a storage object and a HID
 * command object that are each created on first read, and per-button tables for key type, canvas
 * position and style name. From the position and style-name tables it builds one margin style per
 * button. Subclasses override Type and the tables. The base getters read them lazily, so the first
 * read uses whatever the subclass returns at that moment. Every key in AllButtonCollectionPos
 * needs an entry in AllButtonCollectionStyleName, or building the styles throws
 * KeyNotFoundException.
 */
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models
{
    public class AccessoryMouseMacroControlModelV3
    {
        IAccessoryMacroItemStorageModel _storage;
        protected IAccessoryMacroHIDCommandModel _hidCommand;
        protected Dictionary<AccessoryMacroPhysicalButton, MKey> _allButtonCollectionType;
        protected Dictionary<AccessoryMacroPhysicalButton, Point> _allButtonCollectionPos;
        protected Dictionary<AccessoryMacroPhysicalButton, string> _allButtonCollectionStyleName;
        protected Dictionary<AccessoryMacroPhysicalButton, Style> _allButtonCollectionStyle;

        public virtual AccessoryType Type { get; }
        public virtual IAccessoryMacroItemStorageModel Storage
        {
            get
            {
                // Created on first read and cached, using the overridden Type. Later reads return
                // the same instance even if Type would now give something else.
                _storage ??= new AccessoryMacroItemStorageModel("AccMacrosV2", Type);
                return _storage;
            }
        }
        public virtual IAccessoryMacroHIDCommandModel HidCommand
        {
            get
            {
                _hidCommand ??= new AccessoryMacroHIDCommandModelV2(Type);
                return _hidCommand;
            }
        }
        public virtual string ControlName { get; }
        public virtual Dictionary<AccessoryMacroPhysicalButton, byte> KeyConvertTable { get; }
        public virtual List<AccessoryMacroPhysicalButton> AllButtonCollection { get; }
        /// <summary>
        /// Index 0 is taken as the left button and index 1 as the right one. The list must hold at
        /// least two buttons in that order.
        /// </summary>
        public virtual AccessoryMacroPhysicalButton MouseLeftButton => AllButtonCollection[0];
        public virtual AccessoryMacroPhysicalButton MouseRightButton => AllButtonCollection[1];
        public virtual Dictionary<AccessoryMacroPhysicalButton, MKey> AllButtonCollectionType { get; }
        public virtual Dictionary<AccessoryMacroPhysicalButton, Point> AllButtonCollectionPos { get; }
        protected virtual Dictionary<AccessoryMacroPhysicalButton, string> AllButtonCollectionStyleName { get; }

        public virtual Dictionary<AccessoryMacroPhysicalButton, Style> AllButtonCollectionStyle
        {
            get
            {
                // Built only once per instance. Later changes to the position or style-name tables
                // are not reflected in the cached styles.
                if (_allButtonCollectionStyle == null)
                {
                    _allButtonCollectionStyle = new();
                    foreach (var i in AllButtonCollectionPos)
                    {
                        var key = i.Key;
                        var left = i.Value.X;
                        var top = i.Value.Y;
                        // Thickness takes left, top, right, bottom, so the point's X becomes the
                        // right margin and Y the top margin. For example, (509, 145) gives Margin
                        // 0,145,509,0.
                        var margin = new Thickness(0, top, left, 0);
                        var styleName = AllButtonCollectionStyleName[key];
                        var rootStyle = Utilities.Resources[styleName] as Style;
                        // The new ContentControl style inherits everything from the named root
                        // style and adds only the per-button Margin setter.
                        var generateStyle = new Style(typeof(System.Windows.Controls.ContentControl), rootStyle);
                        generateStyle.Setters.Add(new Setter(FrameworkElement.MarginProperty, margin));
                        _allButtonCollectionStyle.Add(key, generateStyle);
                    }
                }
                return _allButtonCollectionStyle;
            }
        }

        public virtual string GaModuleName { get; }
    }
}
