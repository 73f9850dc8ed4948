/*
 * Writes a CEntryCollection as one XML diary in which entries falling on the same day share a
 * single day element. Main walks the entries with ComputeWriteDay as the grouping key and hands
 * each finished group to WriteEntry. WriteEntry writes the date, then WriteBody and WriteComment
 * fill the day from the same group. The XmlTextWriter wraps the caller's TextWriter, which is
 * flushed but not closed.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;

namespace expot_ts
{
	/// <summary>
	/// CHatenaBlogWriter の概要の説明です。
	/// </summary>
	public class CHatenaBlogWriter : IEntryWriter
	{
		private TimeSpan m_sTimeLimite;
		/// <summary>
		/// Length of one day, the modulus ComputeWriteDay truncates by.
		/// </summary>
		private TimeSpan m_sOneDay;
		private XmlTextWriter m_pcWriter;

		public CHatenaBlogWriter( TextWriter pcWriter )
		{
			m_pcWriter = new XmlTextWriter( pcWriter );
			m_pcWriter.Formatting = Formatting.Indented;
			m_sOneDay = TimeSpan.FromDays( 1 );
		}

		/// <summary>
		/// Entries sharing the same computed day are merged into one day element; ec should be
		/// date-sorted, or one day can appear twice. An empty ec gives an empty diary.
		/// </summary>
		public void Main( CEntryCollection ec )
		{
			XmlTextWriter w = m_pcWriter;
			
			w.WriteStartDocument();
			
			ArrayList pcDayEntrys = new ArrayList(16);
			
			// Seeding with the first entry's day lets that entry join the empty list instead of
			// flushing an empty group first.
			DateTime sCurrentDay = ec.Count > 0 ? ComputeWriteDay( ((CEntry)ec[0]).Date ) : DateTime.MinValue;

			w.WriteStartElement( "diary" );

			
			foreach( CEntry e in ec )
			{
				DateTime sEntryDay = ComputeWriteDay( e.Date );
				
				if( sCurrentDay == sEntryDay )
				{
					pcDayEntrys.Add( new CHatenaEntryAdapter( e ) );
				}
				else
				{
					WriteEntry( w, pcDayEntrys );
					sCurrentDay = sEntryDay;

					pcDayEntrys = new ArrayList(16);
					pcDayEntrys.Add( new CHatenaEntryAdapter( e ) );
				}
				
			}
			if( pcDayEntrys.Count > 0 )
			{
				WriteEntry( w, pcDayEntrys );
			}
			
			w.WriteEndElement();

			w.Flush();
		}
		
		private void WriteEntry( XmlTextWriter w, ArrayList pcDayEntrys )
		{
			
			w.WriteStartElement( "day" );
			// The date comes from the group's first entry itself, not from the computed key.
			w.WriteAttributeString( "date", ((CHatenaEntryAdapter)pcDayEntrys[0]).Date.ToString("yyyy-MM-dd"));
			w.WriteAttributeString( "title", "" );
			
			
			WriteBody( w, pcDayEntrys );
			
			WriteComment( w, pcDayEntrys );
			
			
			w.WriteEndElement();
		}
		
		private void WriteBody( XmlTextWriter w, ArrayList pcDayEntrys )
		{
			StringWriter pcBuff = new StringWriter();
			
			w.WriteStartElement( "body" );
			
			// Each entry becomes a heading line marked by a leading asterisk with its title, or
			// (notitle) when the title is empty, then its converted body and a blank line. All of
			// them go into one text node, and the writer escapes any markup in it.
			foreach( CHatenaEntryAdapter ha in pcDayEntrys )
			{
				pcBuff.Write("*[theSpoke]");
				pcBuff.Write( ha.Title == "" ? "(notitle)" : ha.Title );
				pcBuff.WriteLine();
				pcBuff.Write( ha.GetBody() );
				pcBuff.WriteLine();
				pcBuff.WriteLine();
			}

			w.WriteString( pcBuff.ToString() );

			w.WriteEndElement();
		}
		
		private void WriteComment( XmlTextWriter w, ArrayList pcDayEntrys )
		{
			CCommentCollection all = new CCommentCollection();
			
			foreach( CHatenaEntryAdapter ha in pcDayEntrys )
			{
				all.AddRange( ha.Comments );
			}
			
			// A day with no comments on any of its entries gets no comments element.
			if( all.Count > 0 )
			{
				w.WriteStartElement( "comments" );
				
				foreach( CComment c in all )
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
			
		}
		
		/// <summary>
		/// Truncates to midnight (m_sOneDay is one day) and adds m_sTimeLimite, which stays zero.
		/// </summary>
		private DateTime ComputeWriteDay( DateTime d )
		{
			long ticks = d.Ticks;
			// Ticks count from midnight, so the remainder is the time of day. A time of 15:30
			// leaves 15.5 hours of ticks, and subtracting that gives midnight of the same date.
			long fraction = ticks % m_sOneDay.Ticks;
			ticks -= fraction;
			ticks += m_sTimeLimite.Ticks;
			
			return new DateTime( ticks );
		}
		
	}
}
