/*
 * Lets code close an error dialog through Close alone, without knowing the concrete view.
 */
namespace IXVEVO.Omen.Application.Foreground.App
{
    internal interface IErrorDialogView
    {
        void Close();
    }
}
