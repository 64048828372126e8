/*
 * Caches one boxed true and one boxed false, hands them out from FromValue and spots them by
 * reference in FromObject, which unboxes any other object with a cast.
 */
namespace IXVEVO.Omen.Xaml.Boxes
{
    public static class BooleanBox
    {
        public static bool FromObject(object value)
        {
            if (value == False)
            {
                return false;
            }
            else if (value == True)
            {
                return true;
            }
            else
            {
                return (bool)value;
            }
        }

        public static object FromValue(in bool value)
        {
            return value ? True : False;
        }

        public static object False { get; } = false;

        public static object True { get; } = true;
    }
}
