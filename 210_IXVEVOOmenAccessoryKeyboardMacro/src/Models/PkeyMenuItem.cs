/*
 * Extends the shared MenuItem model with a command, a menu position, line endpoints and a bindable
 * text style for assigned and unassigned states.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System.Windows;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models
{
    public class PkeyMenuItem : MenuItem
    {
        public DelegateCommand<object> MenuPkeyCommand { get; set; }
        public double MenuLeft { get; set; }
        public double MenuTop { get; set; }
        public Point MenuLineStartPos { get; set; }
        public Point MenuLineEndPos { get; set; }
        private Style _assignTextStyle = null;
        /// <summary>
        /// Only this property goes through SetProperty; the others are plain auto-properties that
        /// raise no change notification of their own.
        /// </summary>
        public Style AssignTextStyle
        {
            get => _assignTextStyle;
            set => SetProperty(ref _assignTextStyle, value);
        }
    }
}
