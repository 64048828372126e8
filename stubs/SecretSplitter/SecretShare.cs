// Plain stand-in for Moserware.Security.Cryptography (SecretSplitter): the program combines shares that
// hide its own service secrets, so this stand-in recovers nothing. Parse keeps the share as given;
// unscrambling is not provided and throws, which the program's CryptUtil turns into an empty secret.
using System;
using System.Numerics;
using Moserware.Algebra;

namespace Moserware.Security.Cryptography
{
    public sealed class SecretShare
    {
        private SecretShare(FiniteFieldPoint point)
        {
            Point = point;
        }

        public FiniteFieldPoint Point { get; }

        public static SecretShare Parse(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                throw new FormatException("Not a secret share.");
            }
            return new SecretShare(new FiniteFieldPoint(null, null));
        }
    }

    public abstract class Diffuser
    {
        public abstract BigInteger Unscramble(BigInteger scrambledValue, int byteLength);
    }

    public sealed class SsssDiffuser : Diffuser
    {
        public override BigInteger Unscramble(BigInteger scrambledValue, int byteLength)
        {
            throw new NotSupportedException("Secret recovery is not provided by this stand-in.");
        }
    }
}
