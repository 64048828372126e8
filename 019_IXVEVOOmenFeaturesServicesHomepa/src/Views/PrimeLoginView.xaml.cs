/*
 * Dialog view for the "PrimeLogin" region target, with DPI scaling from its base class.
 */
using IXVEVO.Omen.Core.Common.DPI;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Views
{

    public partial class PrimeLogin : ScaledDialog
    {
        public PrimeLogin()
        {
            InitializeComponent();
        }
    }
}
