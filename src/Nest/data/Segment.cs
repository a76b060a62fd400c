namespace MITEVEX.MES.Nest.data
{
	/// <summary>
	/// A point: one vertex of an outline, or the translation of a placement.
	/// </summary>
	public class Segment
	{
		public double x;
		public double y;

		public Segment(double x, double y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
