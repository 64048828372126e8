/*
 * Holds the bindable display state of one macro key: its label, style, current and Def brushes,
 * and visibility. The key view models below build on it. Each setter goes through Prism's
 * SetProperty, which stores the value and raises PropertyChanged only when the new value differs
 * from the stored one.
 */
using Prism.Mvvm;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.MacrosModule.Models
{
    /// <summary>
    /// The KeyDef brushes and the plain Key brushes are independent fields. No member here copies
    /// one pair into the other, so changing one pair leaves the other as it was.
    /// </summary>
    public class BaseMacroKeyDataContent : BindableBase, IMacroKeyDataContent
    {
        string keyName;
        Style keyStyle;
        Brush keyBackground;
        Brush keyForeground;
        Brush keyDefForeground;
        Brush keyDefBackground;
        Brush keyBorderBrush;
        Brush keyDefBorderBrush;
        bool isVisible;

        public string KeyName
        {
            get { return keyName; }
            set { SetProperty(ref keyName, value); }
        }

        public Style KeyStyle
        {
            get { return keyStyle; }
            set { SetProperty(ref keyStyle, value); }
        }

        public Brush KeyBackground
        {
            get { return keyBackground; }
            set { SetProperty(ref keyBackground, value); }
        }

        public Brush KeyForeground
        {
            get { return keyForeground; }
            set { SetProperty(ref keyForeground, value); }
        }

        public Brush KeyDefForeground
        {
            get { return keyDefForeground; }
            set { SetProperty(ref keyDefForeground, value); }
        }

        public Brush KeyDefBackground
        {
            get { return keyDefBackground; }
            set { SetProperty(ref keyDefBackground, value); }
        }

        public Brush KeyBorderBrush
        {
            get { return keyBorderBrush; }
            set { SetProperty(ref keyBorderBrush, value); }
        }

        public Brush KeyDefBorderBrush
        {
            get { return keyDefBorderBrush; }
            set { SetProperty(ref keyDefBorderBrush, value); }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { SetProperty(ref isVisible, value); }
        }
    }
}
