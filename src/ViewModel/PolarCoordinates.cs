/*
 * Holds two doubles, R and Q, set directly or through the constructor.
 */
namespace IXRALIN.ViewModel
{
	public class PolarCoordinates
	{
		public double R;
		public double Q;
		public PolarCoordinates()
		{

		}

		public PolarCoordinates(double r, double q)
		{
			R = r;
			Q = q;
		}
	}
}
