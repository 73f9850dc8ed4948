/*
 * Writes a CEntryCollection as an XML diary with one day element per entry, carrying the entry's
 * date and title, its converted body, and a comments element when it has comments. Unlike the
 * grouped writer, two entries on one date give two day elements.
 */
using System.Xml;
using System.IO;

namespace expot_ts
{
	/// <summary>
	/// CHatenaDiaryWriter の概要の説明です。
	/// </summary>
	public class CHatenaDiaryWriter : IEntryWriter
	{
		private XmlTextWriter m_pcWriter;
		
		public CHatenaDiaryWriter( TextWriter pcWriter )
		{
			m_pcWriter = new XmlTextWriter( pcWriter );
			m_pcWriter.Formatting = Formatting.Indented;
		}

		public void Main( CEntryCollection ec )
		{
			XmlTextWriter w = m_pcWriter;
			
			w.WriteStartDocument();
			
			w.WriteStartElement( "diary" );

			foreach( CEntry e in ec )
			{
				CHatenaEntryAdapter ha = new CHatenaEntryAdapter( e );
				
				w.WriteStartElement( "day" );
				w.WriteAttributeString( "date", e.Date.ToString("yyyy-MM-dd") );
				w.WriteAttributeString( "title", e.Title );

				// The body is written as element text, so the writer escapes any markup in it.
				w.WriteElementString( "body", ha.GetBody() );
				
				if( e.Comments.Count > 0 )
				{
					w.WriteStartElement( "comments" );
					
					foreach( CComment c in e.Comments )
					{
						CHatenaCommentAdapter hc = new CHatenaCommentAdapter( c );
						
						w.WriteStartElement( "comment" );
						
						w.WriteElementString( "username", hc.UserName );
						w.WriteElementString( "body", hc.Body );
						w.WriteElementString( "timestamp", hc.TimeStamp );
						
						w.WriteEndElement();
						
					}
				
					w.WriteEndElement();
				}
				
				w.WriteEndElement();
			}
			
			w.WriteEndElement();
			
			w.Flush();
		
		}
	}
}
