using HX = IXVEVO.Omen.Xaml.Controls.Attached;

namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class VisibleStateBox
    {
        public static HX.VisibleState FromObject(object value)
        {
            if (value == None)
            {
                return HX.VisibleState.None;
            }
            else
            {
                return (HX.VisibleState)value;
            }
        }

        public static object FromValue(in HX.VisibleState value)
        {
            // Unknown values collapse to None.
            object result = value switch
                            {
                                HX.VisibleState.None => None,
                                _                    => None
                            };

            return result;
        }

        public static object None { get; } = HX.VisibleState.None;
    }
}
