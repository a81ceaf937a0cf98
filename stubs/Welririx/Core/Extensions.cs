// Stand-in for the host platform (Welririx.Core.Extensions): comparisons of measured values.
namespace Welririx.Core.Extensions
{
	public static class DoubleExtensions
	{
		/// <summary>Values closer than this are the same distance.</summary>
		public const double AbsTolerance = 0.0001;

		/// <summary>-1, 0 or 1 as the value is below, within the tolerance of, or above the other.</summary>
		public static int CompareAbsTolerance(this double value, double other)
		{
			double d = value - other;
			return d < -AbsTolerance ? -1 : d > AbsTolerance ? 1 : 0;
		}
	}
}
