/*
 * Writes every entry and its comments into a root XML element. It keeps the original URL, the
 * author and raw tick counts, and writes the body without converting it.
 */
using System.Xml;
using System.IO;

namespace expot_ts
{
	/// <summary>
	/// CXmlEntryWriter の概要の説明です。
	/// </summary>
	public class XmlEntryWriter : IEntryWriter
	{
		private XmlTextWriter m_pcWriter;

		public XmlEntryWriter( System.IO.TextWriter pcOut )
		{
			m_pcWriter = new XmlTextWriter( pcOut );
			m_pcWriter.Formatting = Formatting.Indented;
		}

		public void Main( CEntryCollection ec )
		{
			XmlTextWriter w = m_pcWriter;
			
			w.WriteStartDocument();
			
			w.WriteStartElement( "root" );


			foreach( CEntry e in ec )
			{
				w.WriteStartElement( "entry" );
				w.WriteAttributeString( "title", e.Title );
				w.WriteAttributeString( "org_url", e.URL );

				w.WriteStartElement( "body" );
				w.WriteAttributeString( "auther", e.Auther );
				// Date ticks are written as they are, so a date left at DateTime.MinValue shows as
				// 0.
				w.WriteAttributeString( "ticks", e.Date.Ticks.ToString() );
				
				w.WriteString( e.Body );
						
				w.WriteEndElement();
		
				// An entry without comments gets no comments element.
				if( e.Comments.Count > 0 )
				{
					w.WriteStartElement( "comments" );
					foreach( CComment c in e.Comments )
					{
						w.WriteStartElement( "comment" );
			
						w.WriteAttributeString( "auther", c.Auther );
						// The attribute name is spelled tikcs, and readers of this output must use
						// that spelling.
						w.WriteAttributeString( "tikcs", c.Date.Ticks.ToString() );
						w.WriteAttributeString( "id", c.ID );
				
						w.WriteString( c.Body );				
				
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
