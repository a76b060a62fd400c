namespace MITEVEX.MES.Lib
{
	/// <summary>
	/// Description of INest.
	/// </summary>
	public interface INest
    {
		/// <summary>
		/// Exposed to COM. It returns the input JSON with positions, rotations, and sheet numbers
		/// filled in.
		/// </summary>
		string startNest(string json,double maxlength, double maxwidth, double spacing, int loopcount, int cutsort);

		string Test();
	}
}
