namespace MITEVEX.MES.Nest.data
{
	/// <summary>
	/// Where a part goes on its sheet: turn its outline by rotate degrees counter-clockwise about
	/// (0,0), then move it by translate.
	/// </summary>
	public class Placement
	{
		public int bid;
		public Segment translate;
		public double rotate;

		public Placement(int bid, Segment translate, double rotate)
		{
			this.bid = bid;
			this.translate = translate;
			this.rotate = rotate;
		}
	}
}
