/*
 * Carries the tick indexes and label texts for the tick bar's text-drawing event; both
 * constructors start them empty rather than null.
 */
using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.Xaml.Controls.Sliders;

public class DrawingTextEventArgs : RoutedEventArgs
{
    public DrawingTextEventArgs(RoutedEvent e, object sender) : base(e, sender)
    {
        IndexList = new();
        TextList = new string[0];
    }

    public DrawingTextEventArgs()
    {
        IndexList = new();
        TextList = new string[0];
    }

    public List<int> IndexList { get; internal set; }
    public string[] TextList { get; set; }
}
