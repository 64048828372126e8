/*
 * Defines a bindable data entry on top of MenuItem. Each property stores into its backing field
 * through SetProperty, which MenuItem supplies. Three text slots each pair with their own
 * visibility flag, and a string command identifier sits beside a DelegateCommand that takes a
 * string.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Models
{
    public class DataMenuItem : MenuItem
    {
        /// <summary>
        /// The string fields start as empty strings rather than null, so a binding reads "" until a
        /// value is assigned.
        /// </summary>
        string _id = string.Empty;
        double _value = 0;
        string _command = string.Empty;
        string _valueText = string.Empty;
        string _valueText2 = string.Empty;
        string _valueText3 = string.Empty;
        /// <summary>
        /// All three visibility flags start false, so no value text shows until a caller turns its
        /// flag on.
        /// </summary>
        bool _valueVisibility = false;
        bool _valueVisibility_2 = false;
        bool _valueVisibility_3 = false;
        string _unit = string.Empty;
        string _automationIDButton = string.Empty;

        public string ID { get => _id; set => SetProperty(ref _id, value); }
        public string Command { get => _command; set => SetProperty(ref _command, value); }
        public double Value { get => _value; set => SetProperty(ref _value, value); }
        public string ValueText { get => _valueText; set => SetProperty(ref _valueText, value); }
        public string ValueText_2 { get => _valueText2; set => SetProperty(ref _valueText2, value); }
        public string ValueText_3 { get => _valueText3; set => SetProperty(ref _valueText3, value); }
        public bool ValueVisibility { get => _valueVisibility; set => SetProperty(ref _valueVisibility, value); }
        public bool ValueVisibility_2 { get => _valueVisibility_2; set => SetProperty(ref _valueVisibility_2, value); }
        public bool ValueVisibility_3 { get => _valueVisibility_3; set => SetProperty(ref _valueVisibility_3, value); }
        public string Unit { get => _unit; set => SetProperty(ref _unit, value); }
        public string AutomationIDButton { get => _automationIDButton; set => SetProperty(ref _automationIDButton, value); }

        /// <summary>
        /// This is a plain auto-property that bypasses SetProperty, so assigning it later raises no
        /// notification. Set it before the view binds to it.
        /// </summary>
        public virtual DelegateCommand<string> DataCommand { get; set; }
    }
}
