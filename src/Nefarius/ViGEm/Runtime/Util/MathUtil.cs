/*
 * Maps value linearly from one range to another, truncating toward zero: 5 in 0..10 becomes 50 in
 * 0..100.
 */
namespace Nefarius.ViGEm.Runtime.Util
{
    internal sealed class MathUtil
    {
        public static int ConvertRange(int originalStart, int originalEnd, int newStart,
            int newEnd, int value) // value to convert
        {
            var scale = (double) (newEnd - newStart) / (originalEnd - originalStart);
            return (int) (newStart + (value - originalStart) * scale);
        }
    }
}
