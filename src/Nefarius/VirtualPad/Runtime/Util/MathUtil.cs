/*
 * Maps an integer linearly from one range onto another.
 */
namespace Nefarius.VirtualPad.Runtime.Util
{
    internal sealed class MathUtil
    {
        public static int ConvertRange(
            int originalStart, int originalEnd, // Original range
            int newStart, int newEnd, // Desired range
            int value) // Value to convert
        {
            double scale = (double)(newEnd - newStart) / (originalEnd - originalStart);
            // The result is truncated toward zero: mapping 5 from 0..10 onto 0..255 gives a scale
            // of 25.5 and 127.5, which returns as 127.
            return (int)(newStart + (value - originalStart) * scale);
        }
    }
}
