namespace MITEVEX.MES.Nest.util
{
	/// <summary>
	/// Spacings of a nest.
	/// </summary>
	public class Config
	{
		/// <summary>
		/// Space kept free along every edge of the sheet.
		/// </summary>
		public double SideSPACING;
		/// <summary>
		/// Space kept free between two placed parts.
		/// </summary>
		public double Cut_SPACING;
	}
}
