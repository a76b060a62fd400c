using System.Collections.Generic;

namespace MITEVEX.MES.Nest.data
{
	/// <summary>
	/// The outline of a part or a sheet, as a list of points.
	/// </summary>
	public class NestPath
	{
		public List<Segment> segments = new List<Segment>();
		public int bid;
		/// <summary>
		/// Whether the part may be laid face down; carried only, placement does not use it.
		/// </summary>
		public bool hasZF;
		private int rotation;

		public void Add(double x, double y)
		{
			segments.Add(new Segment(x, y));
		}

		/// <summary>
		/// The part's RoationStrategy: 0 kept as drawn, 1 by 90°, 2 by 4 turns, 3 any angle.
		/// </summary>
		public void setRotation(int rotation)
		{
			this.rotation = rotation;
		}

		public int getRotation()
		{
			return rotation;
		}

		public void translate(double dx, double dy)
		{
			foreach (var s in segments) {
				s.x += dx;
				s.y += dy;
			}
		}

		public double getMaxY()
		{
			double maxY = double.MinValue;
			foreach (var s in segments) {
				maxY = System.Math.Max(maxY, s.y);
			}
			return maxY;
		}
	}
}
