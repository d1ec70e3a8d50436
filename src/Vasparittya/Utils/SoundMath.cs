/*
 * Squares the input after Clamp(0.0, 1.0), so 0.5 gives 0.25.
 */
using System;
using Vasparittya.Extensions;


namespace Vasparittya.Utils
{
	public static class SoundMath
	{
		public static double LinearToLogarithmic(double linear)
		{
			return Math.Pow(linear.Clamp(0.0, 1.0), 2);
		}
	}
}
