// Plain stand-in for Moserware.Algebra (SecretSplitter): the field types the callers name. No field
// arithmetic is provided: interpolation throws, so no hidden secret is ever recovered.
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Moserware.Algebra
{
    public sealed class FiniteFieldPolynomial
    {
        public FiniteFieldPolynomial(int degree, BigInteger value)
        {
            Degree = degree;
            PolynomialValue = value;
        }

        public int Degree { get; }

        public BigInteger PolynomialValue { get; }
    }

    public sealed class FiniteFieldPoint
    {
        public FiniteFieldPoint(FiniteFieldPolynomial x, FiniteFieldPolynomial y)
        {
            X = x;
            Y = y;
        }

        public FiniteFieldPolynomial X { get; }

        public FiniteFieldPolynomial Y { get; }
    }

    public static class LagrangeInterpolator
    {
        public static FiniteFieldPolynomial EvaluateAtZero(IEnumerable<FiniteFieldPoint> points)
        {
            throw new NotSupportedException("Secret recovery is not provided by this stand-in.");
        }
    }
}
