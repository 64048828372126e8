/*
 * Code-behind that copies phone-number and verification-code values from its change handlers into
 * the PhoneAuthViewModel held as DataContext.
 */
namespace IXVEVO.Omen.RewardsModule.Views;

using System.Windows.Controls;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.RewardsModule.ViewModels;

/// <summary>
/// Interaction logic for PhoneAuth.xaml.
/// </summary>
public sealed partial class PhoneAuth : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PhoneAuth"/> class.
    /// </summary>
    public PhoneAuth()
    {
        this.InitializeComponent();
        // DataContext is read once, right after InitializeComponent; if it is not a
        // PhoneAuthViewModel at that moment, the readonly field stays null and both handlers do
        // nothing.
        this._viewModel = this.DataContext as PhoneAuthViewModel;
    }

    private void OnPhoneNumberChanged(object e, PhoneNumber phoneNumber)
    {
        if (this._viewModel is not null)
        {
            this._viewModel.PhoneNumberModel = phoneNumber;
        }
    }

    private void OnVerificationCodeChanged(object e, VerificationCode verificationCode)
    {
        if (this._viewModel is not null)
        {
            this._viewModel.VerificationCodeModel = verificationCode;
        }
    }

    private readonly PhoneAuthViewModel? _viewModel;
}
