/*
 * Code-behind for a scaled redirection alert dialog that only loads its XAML markup, which defines
 * all of its content.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Views
{
    using IXVEVO.Omen.Core.Common.DPI;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class is being used with xaml but gives this build warning.")]
    public partial class GfnRedirectionAlert : ScaledDialog
    {
        public GfnRedirectionAlert()
        {
            InitializeComponent();
        }
    }
}
