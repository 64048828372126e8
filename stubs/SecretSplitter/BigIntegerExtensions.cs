// Stand-in for Moserware.Numerics.BigIntegerExtensions (SecretSplitter): byte view of a BigInteger.
using System.Numerics;

namespace Moserware.Numerics
{
    public static class BigIntegerExtensions
    {
        public static byte[] ToUnsignedBigEndianBytes(this BigInteger value)
        {
            return BigInteger.Abs(value).ToByteArray(isUnsigned: true, isBigEndian: true);
        }
    }
}
