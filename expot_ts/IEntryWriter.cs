namespace expot_ts
{
	/// <summary>
	/// IEntryWriter の概要の説明です。
	/// </summary>
	/// 
	public interface IEntryWriter
	{
		/// <summary>
		/// Writes the whole collection as one XML document to the writer's output.
		/// </summary>
		void Main( CEntryCollection ec );
	}
}
