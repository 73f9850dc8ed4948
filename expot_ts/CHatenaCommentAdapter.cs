using System;

namespace expot_ts
{
	/// <summary>
	/// CHatenaCommentAdapter の概要の説明です。
	/// </summary>
	public class CHatenaCommentAdapter
	{
		
		/// <summary>
		/// Base time for timestamps: the Unix epoch in the site's Japan wall-clock time (UTC+9).
		/// </summary>
		public static DateTime m_pcHatenaBaseTime = new DateTime( 1970, 1, 1, 9, 0, 0 );
		
		private CComment m_pcComment;
		
		public CHatenaCommentAdapter( CComment c )
		{
			m_pcComment = c;
		}
	
		public string UserName{ get{ return m_pcComment.Auther; } }
		
		public string Body{ get{ return m_pcComment.Body; } }
		
		public string ID{ get{ return m_pcComment.ID; } }
		
		public string TimeStamp{ get{ return ComputeTimestamp().ToString(); } }
		
		
		/// <summary>
		/// Whole seconds between the comment date and the base time, truncated toward zero.
		/// </summary>
		private long ComputeTimestamp()
		{
			TimeSpan sTimestamp = m_pcComment.Date - m_pcHatenaBaseTime;
			
			return sTimestamp.Ticks/TimeSpan.TicksPerSecond;
		}
		
	}
}
