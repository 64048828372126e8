/*
 * Abstracts showing a message box and returns the result of the button the user chose.
 */
using System.Windows;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.Models
{
    public interface IMessageBoxService
    {
        MessageBoxResult MessageBoxShow(string msg, string title, MessageBoxButton msgButtons, MessageBoxImage msgImages, MessageBoxResult defResult = MessageBoxResult.Cancel);
    }
}
