/*
 * Pairs a tip page's UserControl with its arrow direction; the view model reads these as the
 * tuple's Item1 and Item2.
 */
using System;
using System.Windows.Controls;
using IXVEVO.Omen.SDKs.TeachingTip.Enums;

namespace IXVEVO.Omen.SDKs.TeachingTip.Models
{
    public class PaginationView : Tuple<UserControl, ArrowType>
    {
        public PaginationView(UserControl userControl, ArrowType arrowType) : base(userControl, arrowType) { }

        public UserControl UserComntrolView { get => Item1; }
        public ArrowType ArrowPosition { get => Item2; }
    }
}
