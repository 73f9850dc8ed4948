/*
 * Fetches one month's archive page and adds an unparsed CEntry, holding an absolute URL, for each
 * post link found between two marker lines.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;

namespace expot_ts
{
	/// <summary>
	/// CEntryMonth の概要の説明です。
	/// </summary>
	public class CEntryMonth : ArrayList
	{   
		private string m_strUrl;
		private string m_strMonth;
		
		private static string s_strBaseUrl   = "http://thespoke.net";
		private static string s_strEntryBegin = "CommunityServer.Blogs.Controls.EntryList --";
		private static string s_strEntryEnd   = "CommunityServer.Blogs.Controls.EntryList --";
		
		public CEntryMonth( string url, string month )
		{
			// A relative path from the archive list becomes an absolute URL here.
			m_strUrl   = s_strBaseUrl+url;
			m_strMonth = month;
		}

		public int Perse()
		{
			Regex r = new Regex("<a id=\".+\" href=\"(.+)\">他を読む</a>",
				                RegexOptions.IgnoreCase);

			using( CMyHtmlReader reader = CMyHtmlReader.CreateStream( m_strUrl ) )
			{
				reader.SkipNext( s_strEntryBegin );
				System.Console.Error.WriteLine( "\n"+Name+" : "+m_strUrl+" を解析します。");
	
				string strLine = reader.ReadLine();
				// The loop ends at the next marker line, because the begin and end markers are the
				// same text, or at end of stream. Only one link is taken from each line.
				while( strLine != null && strLine.IndexOf( s_strEntryEnd ) == -1 )
				{
					Match m = r.Match( strLine );
					if( m.Success )
					{
						this.Add( new CEntry( s_strBaseUrl+m.Groups[1].ToString() ) );
					}

					strLine = reader.ReadLine();
				}

				DisplayResult();
			}
			// Count also includes entries from earlier calls, since the list is never cleared.
			return this.Count;

		}

		private void DisplayResult()
		{
			System.Console.Error.WriteLine( "EntryCount : "+Count );
		}


		public string URL
		{
			get{ return m_strUrl; }
		}

		public string Name
		{
			get{ return m_strMonth; }
		}

	}
}
