namespace lib_the_spoke_blog
{
	/// <summary>
	/// Class1 の概要の説明です。
	/// </summary>
	public class Class1
	{
		/// <summary>
		/// Empty constructor; the class holds no state.
		/// </summary>
		public Class1()
		{
		}
	}
}
