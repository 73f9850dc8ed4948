/*
 * Fetches the archive index page, cuts out the lines between two occurrences of the archive-list
 * marker, and turns each month link there into a CEntryMonth. It then prints every month's URL and
 * name to standard error. The page must hold the marker twice, or ReadMonthList throws when the
 * stream runs out.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace expot_ts
{
	/// <summary>
	/// CEntryList の概要の説明です。
	/// </summary>
	public class CEntryMonthCollection : ArrayList
	{


		private static string s_strListBegin = "CommunityServer.Blogs.Controls.ArchiveList";
		private static string s_strListEnd = "CommunityServer.Blogs.Controls.ArchiveList";

		public CEntryMonthCollection()
		{
		}

		public int Perse( string url )
		{
			using( CMyHtmlReader r = CMyHtmlReader.CreateStream( url ) )
			{
				r.SkipNext( s_strListBegin );
				string strListActionRegion = ReadMonthList( r );
				
				PerseList( strListActionRegion );
				DisplayMonth();
			}

			return Count;
		}

		public void DisplayMonth()
		{
			foreach( CEntryMonth m in this )
			{
				System.Console.Error.WriteLine( m.URL+"\t"+m.Name );
			}
		}

		private string ReadMonthList( TextReader r )
		{
			string strLine;
			StringBuilder pcBuff = new StringBuilder();

			strLine = r.ReadLine();
			if( strLine == null ){
				throw( new Exception( "不正なWebレスポンス" ) );
			}

			// Lines are kept with newline separators, so the regex dot, which does not match a
			// newline, keeps each match within one line.
			while( strLine.IndexOf( s_strListEnd ) == -1 ) 
			{
				pcBuff.Append( strLine );
				pcBuff.Append( "\n" );


				strLine = r.ReadLine();
				if( strLine == null )
				{
					throw( new Exception( "不正なWebレスポンス" ) );
				}
			}

			return pcBuff.ToString();
		}

		private void PerseList( string str )
		{


			// For <a id="a" href="u">May (3)</a>, the lazy group 2 stops before the space and the
			// count in parentheses, giving URL u and name May.
			Regex r = new Regex("<a id=\".+\" href=\"(.+)\">(.+?)[\\t ]*\\(.+\\)</a>",
				                 RegexOptions.IgnoreCase);

			Match m = r.Match( str );
			while( m.Success )
			{
				this.Add( new CEntryMonth( m.Groups[1].ToString(),
					                       m.Groups[2].ToString() ) );

				m = m.NextMatch();
			}
		}

	}
}
