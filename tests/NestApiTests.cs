/*
 * Drives the library through INest the way the COM client does: each test serializes NestParts
 * into Data JSON, calls startNest for a 500 × 300 sheet and reads the placements back. The checks
 * rebuild each part's box from its Rotation and translation with a WPF Matrix. They then assert
 * margins, spacing, sheet numbers in Group, sheet counts and the start corner. The tests treat
 * Group 10000 as a part left unplaced.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Newtonsoft.Json;
using Xunit;

namespace MITEVEX.MES.Lib.Tests
{
	public class NestApiTests
	{
		/// <summary>
		/// These are the margin and gap the asserts expect; the spacing passed to startNest is 0.
		/// </summary>
		const double LENGTH = 500, WIDTH = 300, SIDE = 3, CUT = 6, EPS = 1e-6;

		static NestPart part(string uid, double length, double width, int strategy = 1)
		{
			return new NestPart { Uid = uid, Length = length, Width = width, RoationStrategy = strategy, Group = 10000 };
		}

		/// <summary>
		/// Nests the parts on a LENGTH × WIDTH sheet through INest, as the COM client does.
		/// </summary>
		static Data nest(int loopcount, int cutsort, params NestPart[] parts)
		{
			INest api = new NestApi();
			string json = JsonConvert.SerializeObject(new Data { P = parts.ToList() });
			return JsonConvert.DeserializeObject<Data>(api.startNest(json, LENGTH, WIDTH, 0, loopcount, cutsort));
		}

		/// <summary>
		/// The box (left, bottom, right, top) of a part's outline turned and moved as its Rotation,
		/// TranslateX and TranslateY say.
		/// </summary>
		static double[] box(NestPart p)
		{
			Matrix matrix = Matrix.Identity;
			// The outline is rotated about (0,0) before Translate moves it, the order a Placement
			// describes.
			matrix.Rotate(p.Rotation);
			matrix.Translate(p.TranslateX, p.TranslateY);
			// With no Lines, the part is its Length × Width rectangle from (0,0), which the part
			// with empty Lines relies on.
			List<Point> outline = p.Lines != null && p.Lines.Count > 0
				? p.Lines.Select(l => new Point(l.X, l.Y)).ToList()
				: new List<Point> { new Point(0, 0), new Point(p.Length, 0), new Point(p.Length, p.Width), new Point(0, p.Width) };
			List<Point> turned = outline.Select(matrix.Transform).ToList();
			return new[] { turned.Min(q => q.X), turned.Min(q => q.Y), turned.Max(q => q.X), turned.Max(q => q.Y) };
		}

		/// <summary>
		/// Every placed part lies inside the sheet's margin and at least CUT from the others on its sheet.
		/// </summary>
		static void assertLaidOut(Data result)
		{
			// Unplaced parts are skipped; every other Group must name a sheet from 1 to Count.
			foreach (var sheet in result.P.Where(p => p.Group != 10000).GroupBy(p => p.Group)) {
				Assert.InRange(sheet.Key, 1, result.Count);
				List<double[]> boxes = sheet.Select(box).ToList();
				foreach (var b in boxes) {
					Assert.True(b[0] >= SIDE - EPS && b[1] >= SIDE - EPS && b[2] <= LENGTH - SIDE + EPS && b[3] <= WIDTH - SIDE + EPS, "off the sheet: " + string.Join(",", b));
					foreach (var o in boxes.Where(o => o != b)) {
						// Two boxes are far enough apart when the gap on one axis is at least CUT;
						// EPS absorbs rounding from the rotation.
						Assert.True(b[2] + CUT <= o[0] + EPS || o[2] + CUT <= b[0] + EPS
							|| b[3] + CUT <= o[1] + EPS || o[3] + CUT <= b[1] + EPS, "too near: " + string.Join(",", b) + " and " + string.Join(",", o));
					}
				}
			}
		}

		[Fact]
		public void StartNestLaysEveryPartOnItsSheet()
		{
			NestPart corner = new NestPart { Uid = "d", RoationStrategy = 3, Group = 10000, Lines = new List<Point2D> {
				new Point2D { X = 0, Y = 0 }, new Point2D { X = 100, Y = 0 }, new Point2D { X = 100, Y = 40 },
				new Point2D { X = 40, Y = 40 }, new Point2D { X = 40, Y = 100 }, new Point2D { X = 0, Y = 100 } } };
			NestPart empty = part("e", 120, 60, 2);
			empty.Lines = new List<Point2D>();
			// Parts a and b, each 300 × 200, cannot share the 494 × 294 space inside the margin in
			// either turn, so two sheets are needed.
			Data result = nest(3, 4, part("a", 300, 200), part("b", 300, 200), part("c", 150, 80, 0), corner, empty);

			Assert.Equal(2, result.Count);
			Assert.All(result.P, p => Assert.InRange(p.Group, 1, 2));
			assertLaidOut(result);
		}

		[Fact]
		public void StartNestRunsWhereNoTraceFileCanBeWritten()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(folder, "D:\\CoNestApi0.txt"));
			string before = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(folder);
			try {
				Assert.Equal(1, nest(1, 4, part("a", 100, 50)).Count);
			} finally {
				// Switching back first means the folder is no longer the working directory when it
				// is deleted.
				Directory.SetCurrentDirectory(before);
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void TestAnswers()
		{
			INest api = new NestApi();
			Assert.Equal("正常！", api.Test());
		}

		[Fact]
		public void PartGoesOnTheFirstSheetWhereItFits()
		{
			Data result = nest(1, 4, part("a", 400, 250), part("b", 400, 250), part("c", 60, 40));

			Assert.Equal(2, result.Count);
			// Groups come back in input order: b cannot join a, so it opens sheet 2, and the small
			// c still fits beside a on sheet 1.
			Assert.Equal(new[] { 1, 2, 1 }, result.P.Select(p => p.Group));
			assertLaidOut(result);
		}

		[Theory]
		[InlineData(1, 289)]
		[InlineData(3, 203)]
		public void PassesKeepTheCutSpacingAndTheLowestLayout(int loopcount, double top)
		{
			// The first pass has c 3 from b's left edge, but with the spacing only above b.
			Data result = nest(loopcount, 4, part("a", 200, 100, 0), part("b", 100, 200, 0), part("c", 203, 80, 0));

			Assert.Equal(1, result.Count);
			// The highest top of all boxes: 289 after one pass, and 203 when three passes find a
			// lower layout.
			Assert.Equal(top, result.P.Max(p => box(p)[3]), 6);
			assertLaidOut(result);
		}

		[Theory]
		[InlineData(1, 90.0, 1)]
		[InlineData(0, 0.0, 10000)]
		public void PartThatFitsOnlyTurned(int strategy, double rotation, int group)
		{
			// As drawn, a is 400 high against 294 free; turned by 90° it is 400 × 200 and fits,
			// but strategy 0 forbids the turn.
			Data result = nest(1, 4, part("s", 50, 50, 0), part("a", 200, 400, strategy));

			Assert.Equal(group, result.P[1].Group);
			Assert.Equal(rotation, result.P[1].Rotation);
			assertLaidOut(result);
		}

		[Fact]
		public void PartBiggerThanTheSheetIsLeftOut()
		{
			Data result = nest(1, 4, part("big", 600, 600, 3), part("a", 100, 100));

			Assert.Equal(1, result.Count);
			Assert.Equal(new[] { 10000, 1 }, result.P.Select(p => p.Group));
		}

		/// <summary>
		/// For cutsort 0, x = 3 and y = 300 − 3 − 50 = 247; for cutsort 1, x = 500 − 3 − 100 = 397
		/// and y = 3.
		/// </summary>
		[Theory]
		[InlineData(0, SIDE, WIDTH - SIDE - 50)]
		[InlineData(1, LENGTH - SIDE - 100, SIDE)]
		public void CutsortPicksTheStartCorner(int cutsort, double x, double y)
		{
			Data result = nest(1, cutsort, part("a", 100, 50, 0));

			Assert.Equal(x, result.P[0].TranslateX, 6);
			Assert.Equal(y, result.P[0].TranslateY, 6);
		}
	}
}
