using System;
using System.Collections.Generic;
using System.Linq;
using MITEVEX.MES.Nest.data;

namespace MITEVEX.MES.Nest.util
{
	/// <summary>
	/// Nests parts on sheets by their bounding boxes: each part goes on the first sheet where it
	/// fits, at the lowest, then leftmost spot over the turns its RoationStrategy allows.
	/// </summary>
	public class xNest
	{
		private const double EPS = 1e-6;
		private const int SEED = 1;

		private NestPath sheet;
		private List<NestPath> parts;
		private Config config;
		private int loopcount;

		/// <summary>
		/// A part's box in one turn: minX, minY the corner of the turned outline's bounds, x, y
		/// where that corner lies on the sheet.
		/// </summary>
		private class Box
		{
			public NestPath path;
			public int angle;
			public double minX, minY, width, height, x, y;

			public Box at(double x, double y)
			{
				Box box = (Box)MemberwiseClone();
				box.x = x;
				box.y = y;
				return box;
			}
		}

		/// <summary>
		/// The parts come already shifted by their stacking offsets; placements are given for the
		/// outlines as handed in, so the offsets are not needed here.
		/// </summary>
		public xNest(Dictionary<int, double> offsets, NestPath sheet, List<NestPath> parts, Config config, int loopcount)
		{
			this.sheet = sheet;
			this.parts = parts;
			this.config = config;
			this.loopcount = loopcount;
		}

		/// <summary>
		/// One list of placements per sheet used, in sheet order; a part that fits on no empty
		/// sheet is left out. cutsort picks the corner each sheet starts from: 0 top-left,
		/// 1 bottom-right, 2 and 3 top-right, any other bottom-left.
		/// </summary>
		public List<List<Placement>> startNest(int cutsort)
		{
			double side = config.SideSPACING;
			double[] area = bounds(sheet, 0);
			area = new[] { area[0] + side, area[1] + side, area[2] - side, area[3] - side };
			Dictionary<NestPath, List<Box>> turns = parts.ToDictionary(p => p, p => angles(p.getRotation()).Select(a => turn(p, a)).ToList());
			List<NestPath> sorted = parts.OrderByDescending(p => turns[p][0].width * turns[p][0].height).ToList();

			Random random = new Random(SEED);
			List<List<Box>> best = null;
			for (int pass = 0; pass < Math.Max(1, loopcount); pass++) {
				List<NestPath> order = new List<NestPath>(sorted);
				if (pass > 0) {
					shuffle(order, random);
				}
				List<List<Box>> sheets = nest(order, area, turns);
				if (best == null || sheets.Count < best.Count || (sheets.Count == best.Count && top(sheets) < top(best) - EPS)) {
					best = sheets;
				}
			}

			bool fromTop = cutsort == 0 || cutsort == 2 || cutsort == 3;
			bool fromRight = cutsort == 1 || cutsort == 2 || cutsort == 3;
			List<List<Placement>> result = new List<List<Placement>>();
			foreach (var boxes in best) {
				List<Placement> placements = new List<Placement>();
				foreach (var box in boxes) {
					double x = fromRight ? area[0] + area[2] - box.x - box.width : box.x;
					double y = fromTop ? area[1] + area[3] - box.y - box.height : box.y;
					placements.Add(new Placement(box.path.bid, new Segment(x - box.minX, y - box.minY), box.angle));
				}
				result.Add(placements);
			}
			return result;
		}

		/// <summary>
		/// One pass: each part on the first open sheet where it fits, else on a new one.
		/// </summary>
		private List<List<Box>> nest(List<NestPath> order, double[] area, Dictionary<NestPath, List<Box>> turns)
		{
			List<List<Box>> sheets = new List<List<Box>>();
			foreach (var path in order) {
				List<Box> open = new List<Box>();
				foreach (var placed in sheets.Concat(new[] { open })) {
					Box box = fit(placed, area, turns[path]);
					if (box != null) {
						placed.Add(box);
						break;
					}
				}
				if (open.Count > 0) {
					sheets.Add(open);
				}
			}
			return sheets;
		}

		/// <summary>
		/// The lowest, then leftmost free spot on a sheet over a part's turns, the first turn
		/// winning a tie; null when there is none.
		/// </summary>
		private Box fit(List<Box> placed, double[] area, List<Box> turns)
		{
			double cut = config.Cut_SPACING;
			List<double> xs = new[] { area[0] }.Concat(placed.Select(b => b.x + b.width + cut)).OrderBy(v => v).ToList();
			List<double> ys = new[] { area[1] }.Concat(placed.Select(b => b.y + b.height + cut)).OrderBy(v => v).ToList();
			Box best = null;
			foreach (var turn in turns) {
				foreach (var y in ys) {
					if (y + turn.height > area[3] + EPS || (best != null && y > best.y + EPS)) {
						break;
					}
					foreach (var x in xs) {
						if (x + turn.width > area[2] + EPS || (best != null && Math.Abs(y - best.y) <= EPS && x >= best.x - EPS)) {
							break;
						}
						if (!placed.Any(b => overlaps(b, x, y, turn))) {
							best = turn.at(x, y);
							break;
						}
					}
				}
			}
			return best;
		}

		/// <summary>
		/// Whether a turn laid at x, y comes nearer than Cut_SPACING to a placed box.
		/// </summary>
		private bool overlaps(Box b, double x, double y, Box turn)
		{
			double cut = config.Cut_SPACING - EPS;
			return x < b.x + b.width + cut && b.x < x + turn.width + cut
				&& y < b.y + b.height + cut && b.y < y + turn.height + cut;
		}

		/// <summary>
		/// The highest box top on the last sheet.
		/// </summary>
		private static double top(List<List<Box>> sheets)
		{
			return sheets.Count == 0 ? 0 : sheets[sheets.Count - 1].Max(b => b.y + b.height);
		}

		private static void shuffle(List<NestPath> order, Random random)
		{
			for (int i = order.Count - 1; i > 0; i--) {
				int j = random.Next(i + 1);
				NestPath t = order[i];
				order[i] = order[j];
				order[j] = t;
			}
		}

		/// <summary>
		/// The turns a RoationStrategy allows, the part as drawn first.
		/// </summary>
		private static int[] angles(int strategy)
		{
			switch (strategy) {
				case 1:
					return new[] { 0, 90 };
				case 2:
					return new[] { 0, 90, 180, 270 };
				case 3:
					return Enumerable.Range(0, 24).Select(i => i * 15).ToArray();
				default:
					return new[] { 0 };
			}
		}

		private static Box turn(NestPath path, int angle)
		{
			double[] b = bounds(path, angle);
			return new Box { path = path, angle = angle, minX = b[0], minY = b[1], width = b[2] - b[0], height = b[3] - b[1] };
		}

		/// <summary>
		/// minX, minY, maxX, maxY of an outline turned by angle degrees counter-clockwise about
		/// (0,0), as System.Windows.Media.Matrix.Rotate turns it.
		/// </summary>
		private static double[] bounds(NestPath path, int angle)
		{
			double rad = angle * Math.PI / 180, cos = Math.Cos(rad), sin = Math.Sin(rad);
			double[] b = { double.MaxValue, double.MaxValue, double.MinValue, double.MinValue };
			foreach (var s in path.segments) {
				double x = s.x * cos - s.y * sin, y = s.x * sin + s.y * cos;
				b[0] = Math.Min(b[0], x);
				b[1] = Math.Min(b[1], y);
				b[2] = Math.Max(b[2], x);
				b[3] = Math.Max(b[3], y);
			}
			return b;
		}
	}
}
