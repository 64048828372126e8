/*
 * Extends the key display state with the data of one input step: key identity, scan code, a delay,
 * a timestamp, and menu items for its up/down image and delete button. Clone builds a new instance
 * and copies these members across. It clones the two menu items, so the copy does not share them
 * with the original.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.MacrosModule.Models
{
    public class InputKeyInfo : BaseMacroKeyDataContent, ICloneable
    {
        int delayTime;

        public KeyInfoType Type { get; set; }
        public uint ScanCode { get; set; }
        /// <summary>
        /// Among the members declared here, only DelayTime raises change notification.
        /// Auto-properties such as Type, ScanCode, VKey and Timestamp change silently, so a bound
        /// view will not refresh when they are set after binding.
        /// </summary>
        public int DelayTime
        {
            get { return delayTime; }
            set { SetProperty(ref delayTime, value); }
        }

        public string ImgDefaultPath { get; set; }

        public IMenuItem ImgKeyUpDown { get; set; }
        public IMenuItem KeyDelButton { get; set; }

        public Key VKey { get; set; }
        public int Timestamp { get; set; }
        public UInt32 USBKeyboard { get; set; }
        public bool IsKeyDownUpFinished { get; set; }
        #region Commands
        public DelegateCommand<MouseEventArgs> CmdOnInputKeyMouseEnter { get; set; }
        public DelegateCommand<MouseEventArgs> CmdOnInputKeyMouseLeave { get; set; }
        public DelegateCommand<RoutedEventArgs> CmdOnInputKeyClick { get; set; }
        public DelegateCommand<KeyEventArgs> CmdOnInputKeyTextKeyDown { get; set; }
        public DelegateCommand<RoutedEventArgs> CmdOnInputKeyTextGotFocus { get; set; }
        #endregion

        /// <summary>
        /// Brushes, Style and strings are assigned by reference, so the copy shares those
        /// instances. Only the two menu items are cloned, and each is first cast to MacroMenuItem,
        /// so they are expected to be that type. The command properties stay null on the copy.
        /// </summary>
        public object Clone()
        {
            InputKeyInfo result = new InputKeyInfo();
            result.VKey = VKey;
            result.Type = Type;
            result.DelayTime = DelayTime;
            result.Timestamp = Timestamp;
            result.ScanCode = ScanCode;
            result.KeyStyle = KeyStyle;
            result.KeyName = KeyName;
            if (KeyDelButton != null)
            {
                result.KeyDelButton = (KeyDelButton as MacroMenuItem).Clone() as IMenuItem;
            }
            result.KeyDefForeground = KeyDefForeground;
            result.KeyDefBackground = KeyDefBackground;
            result.KeyForeground = KeyForeground;
            result.KeyBackground = KeyBackground;
            result.KeyDefBorderBrush = KeyDefBorderBrush;
            result.KeyBorderBrush = KeyBorderBrush;
            result.IsVisible = IsVisible;
            if (ImgKeyUpDown != null)
            {
                result.ImgKeyUpDown = (ImgKeyUpDown as MacroMenuItem).Clone() as IMenuItem;
            }
            result.ImgDefaultPath = ImgDefaultPath;
            result.IsKeyDownUpFinished = IsKeyDownUpFinished;
            return result;
        }
    }
}
