/*
 * Gives TextBlock, Image and Button subclasses one shared automation peer that reports a fixed
 * control type and exposes no child peers. UI Automation sees the element as a control or content
 * element only while it has keyboard focus, is visible, has opacity above zero and is not marked
 * with the IsIgnoredByNarrator attached property. When the app runs from test automation, the
 * element is always exposed.
 */
namespace IXVEVO.UnifiedLogin.Extensions
{
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Automation.Peers;
	using System.Windows.Controls;
	using IXVEVO.UnifiedLogin.Utilities;
    using Prism.Mvvm;

    internal class FrameworkElementAutomationPeerEx : FrameworkElementAutomationPeer
    {
        /// <summary>
        /// To have the narrator not say this in the template.
        /// </summary>
        public static readonly DependencyProperty IsIgnoredByNarratorProperty = DependencyProperty.RegisterAttached(
            "IsIgnoredByNarrator", typeof(bool), typeof(FrameworkElementAutomationPeerEx), new FrameworkPropertyMetadata(default(bool)));

        public static bool GetIsIgnoredByNarrator(DependencyObject target) => (bool)target.GetValue(IsIgnoredByNarratorProperty);

        public static void SetIsIgnoredByNarrator(DependencyObject target, bool value) => target.SetValue(IsIgnoredByNarratorProperty, value);


        private AutomationControlType _controlType = AutomationControlType.Custom;

        public FrameworkElementAutomationPeerEx(FrameworkElement owner, AutomationControlType controlType) : base(owner)
        {
            _controlType = controlType;
        }

        protected override bool IsControlElementCore()
        {
            // The || is evaluated last, so this reads as test-automation OR (not ignored AND
            // focused AND opacity > 0 AND visible). For example, a visible button at opacity 0.5
            // that has focus returns true. The same button without focus returns false unless test
            // automation is on.
            return AppSettingsHelper.IsRunningFromTestAutomation || !GetIsIgnoredByNarrator(Owner) && this.Owner.IsKeyboardFocused && Owner.Opacity > 0 && Owner.IsVisible;
        }

        protected override bool IsContentElementCore()
        {
            // The content view follows the same rule, so the element enters and leaves both
            // automation views together.
            return IsControlElementCore();
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            // Returning null gives this peer no children, so parts inside the owner's template are
            // not exposed as separate automation elements.
            return null;
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return _controlType;
        }
    }

    /// <summary>
    /// Each subclass only swaps in the shared peer with its own control type; rendering and
    /// behavior are those of the base control.
    /// </summary>
    public class TextBlockEx : TextBlock
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeerEx(this, AutomationControlType.Text);
        }
    }

    public class ImageEx : Image
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeerEx(this, AutomationControlType.Image);
        }
    }

    public class ButtonEx : Button
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeerEx(this, AutomationControlType.Button);
        }
    }

}
