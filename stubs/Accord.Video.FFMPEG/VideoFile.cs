// Stands in for Accord.Video.FFMPEG's VideoFileReader, VideoFileWriter and VideoCodec, and for
// Accord.Math.Rational. Plain stand-in: no FFmpeg codec is shipped with this build, so Open throws
// NotSupportedException, as for a file the codec cannot handle; callers log it and go on.
using System;
using System.Drawing;

namespace Accord.Math
{
    public struct Rational
    {
        public Rational(int numerator, int denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public int Numerator { get; }
        public int Denominator { get; }
        public double Value => (double)Numerator / Denominator;

        public static implicit operator Rational(int value)
        {
            return new Rational(value, 1);
        }
    }
}

namespace Accord.Video.FFMPEG
{
    using Accord.Math;

    public enum VideoCodec
    {
        Default = -1
    }

    internal static class NoCodec
    {
        internal static NotSupportedException Error(string path)
        {
            return new NotSupportedException("No video codec is available in this build: " + path);
        }
    }

    public class VideoFileReader : IDisposable
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public long FrameCount { get; private set; }
        public Rational FrameRate { get; private set; }

        public void Open(string fileName)
        {
            throw NoCodec.Error(fileName);
        }

        public Bitmap ReadVideoFrame(int frameIndex)
        {
            throw new InvalidOperationException("The video file is not open.");
        }

        public void Close()
        {
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class VideoFileWriter : IDisposable
    {
        public void Open(string fileName, int width, int height, Rational frameRate, VideoCodec codec)
        {
            throw NoCodec.Error(fileName);
        }

        public void WriteVideoFrame(Bitmap frame)
        {
            throw new InvalidOperationException("The video file is not open.");
        }

        public void Close()
        {
        }

        public void Dispose()
        {
            Close();
        }
    }
}
