/*
 * Turns a JSON nesting job into a nesting run and writes the placements back into that same JSON.
 * startNestDo builds a sheet rectangle and one NestPath per part and hands them to xNest. It then
 * maps each returned Placement back to its part through the bid-to-Uid dictionary and the per-bid
 * Y offset, and sets Count to the number of sheets.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using MITEVEX.MES.Nest.data;
using MITEVEX.MES.Nest.util;
using System.Windows.Media;
using System.Windows;

namespace MITEVEX.MES.Lib
{

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class NestApi : INest
	{
		public string startNest(string json, double maxlength, double maxwidth, double spacing, int loopcount, int cutsort)
		{
            System.Diagnostics.Trace.Write("startNest001");
            return startNestDo(json, maxlength, maxwidth, spacing, loopcount, cutsort);
		}

		public string startNestDo(string json, double maxlength, double maxwidth, double spacing, int loopcount, int cutsort)
		{
			System.Diagnostics.Trace.Write("startNestDo001");
			Data indata = JsonConvert.DeserializeObject<Data>(json);

			NestPath sheet = new NestPath();
			sheet.Add(0, 0);
			sheet.Add(maxlength, 0);
			sheet.Add(maxlength, maxwidth);
			sheet.Add(0, maxwidth);
			sheet.bid = -1;

			int bid = 1;
			Dictionary<int, String> uidDict = new Dictionary<int, String>();
			Dictionary<int, double> offsetDict = new Dictionary<int, double>();
			double offsetY = 0;

			List<NestPath> listPath = new List<NestPath>();
			foreach (var item in indata.P) {
				NestPath path = new NestPath();
				path.setRotation(item.RoationStrategy);
				path.bid = bid++;
				path.hasZF = item.hasZF;
				uidDict[path.bid] = item.Uid;
				if (item.Lines != null && item.Lines.Count > 0) {
					foreach (var p in item.Lines) {
						path.Add(p.X, p.Y);
					}
				} else {
					path.Add(0, 0);
					path.Add(item.Length, 0);
					path.Add(item.Length, item.Width);
					path.Add(0, item.Width);
				}

				// Stacks each part above the previous one with a gap of 1. For example, a part
				// spanning Y 0..100 pushes the next part to offset 101. The offset is stored per
				// bid so the final transform can account for it.
				path.translate(0, offsetY);
				offsetDict.Add(path.bid, offsetY);
				offsetY = path.getMaxY() + 1;
				listPath.Add(path);
			}


			Config setting = new Config();
			setting.SideSPACING = 3;
			setting.Cut_SPACING = 6;

			System.Diagnostics.Trace.Write("startNestDo002");

			xNest nest = new xNest(offsetDict, sheet, listPath, setting, loopcount);
			System.Diagnostics.Trace.Write("startNestDo003");
			List<List<Placement>> sheets = nest.startNest(cutsort);
			System.Diagnostics.Trace.Write("startNestDo004");
			int count = 0;
			foreach (var item in sheets) {
				count++;
				foreach (var p in item) {
					String uid = uidDict[p.bid];
					double rotation = p.rotate;

					// Applies the stacking offset, then the rotation, then the placement, so
					// OffsetX/OffsetY give where the part's local origin lands. For example,
					// offset 101, rotation 90 and translate (10,0) give (-91, 0).
					Matrix matrix = Matrix.Identity;
					matrix.Translate(0, offsetDict[p.bid]);
					matrix.Rotate(rotation);
					matrix.Translate(p.translate.x, p.translate.y);

					// Find returns the first match, so when Uids repeat only the first such part
					// receives results; Group is the 1-based sheet index.
					NestPart part = indata.P.Find(c => c.Uid == uid);
					if (part != null) {
						part.Rotation = rotation;
						part.TranslateX = matrix.OffsetX;
						part.TranslateY = matrix.OffsetY;
						part.Group = count;
					}
				}
			}

			indata.Count = count;
			return JsonConvert.SerializeObject(indata);
		}

		public string Test()
		{
			return "正常！";
		}
	}
}
