/*
 * Represents one blog post and fills it from its page. Perse fetches the URL, skips to the post
 * marker and reads the post region. Its comment collection then reads the comment region from the
 * same reader, and finally title, body, author and date are pulled out of the post region. The
 * order matters because the reader only moves forward and the comments are read after the post.
 * CompareTo and the two comparers order entries by date, and CEntryCollection is the plain list
 * the writers consume.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.IO;
using System.Text;
using System.Globalization;

namespace expot_ts
{
	/// <summary>
	/// Entry の概要の説明です。
	/// </summary>
	/// 
	public class CEntry : IComparable
	{
		private string m_strAuther;
		private string m_strUrl;
		private string m_strBody;
		private string m_strTitle;
		private DateTime m_pcDateTime;
		private CCommentCollection m_pcCommentList = new CCommentCollection();

        private static string s_strEntryBegin = "CommunityServer.Blogs.Controls.EntryView --";
        private static string s_strEntryEnd   = "CommunityServer.Blogs.Controls.EntryView --";

		public CEntry( string url )
		{
			m_strUrl = url;
		}

		public void Perse()
		{
            System.Console.Error.WriteLine( m_strUrl );

			using( CMyHtmlReader r = CMyHtmlReader.CreateStream( m_strUrl ) )
			{
				Perse( r );
			}
		}
		
		public void Perse( TextReader r )
		{
			// Works on any TextReader, so a page already held in memory or on disk can be parsed
			// without a request.
			CMyHtmlReader.SkipNext( s_strEntryBegin, r );
			
			string strEntry = LoadEntry( r );
			m_pcCommentList.PerseComment( r );
			PerseEntry( strEntry );

			DisplayResult();

		}


		private void DisplayResult()
		{
            TextWriter pcOut = System.Console.Error;

            pcOut.WriteLine( "title   : "+Title );
            pcOut.WriteLine( "date    : "+Date.ToString() );
            pcOut.WriteLine( "comment : "+m_pcCommentList.Count );
			pcOut.WriteLine();
		}

		/// <summary>
		/// Writes a plain-text dump of the post and its comments to a file under the test
		/// directory.
		/// </summary>
		private void OutputFile()
		{
			string strDir  = "test";

			System.IO.Directory.CreateDirectory( strDir );
			
			string strFileName = MakeFileName( strDir );
			StreamWriter w = new StreamWriter( strFileName );
			w.WriteLine( "Title  :"+Title );
			w.WriteLine( "Auther :"+Auther );
			w.WriteLine( "Date   :"+Date.ToString() );
			w.WriteLine( Body );

			w.WriteLine( "Comment : ");
			foreach( CComment c in m_pcCommentList )
			{
				w.Write( "[" );
				w.Write( c.Auther );
				w.Write( "/" );
				w.Write( c.Date.ToString() );
				w.Write( "]" );
				w.Write( c.Body );
				w.Write( "\n" );
			}

			w.Flush();
		}

		private string MakeFileName( string strDir )
		{

			// For a path ending in /a/b/123.aspx, the file becomes test\123.txt.
			Uri u = new Uri( m_strUrl );

			return strDir+"\\"+Path.GetFileNameWithoutExtension( u.AbsolutePath )+".txt";
		}


#region Accesor
		public string URL
		{
			get{ return m_strUrl; }
			set{ m_strUrl = value; }
		}

		public DateTime Date
		{
			get{ return m_pcDateTime; }
			set{ m_pcDateTime = value; }
		}

		public string Auther
		{
			get{return m_strAuther;}
			set{m_strAuther = value;}
		}

		public string Title
		{
			get{ return m_strTitle; }
			set{ m_strTitle = value; }
		}

		public string Body
		{
			get{ return m_strBody; }
			set{ m_strBody = value; }
		}

		public CCommentCollection Comments
		{
			get{ return m_pcCommentList; }
			set{ m_pcCommentList = value; }
		}


#endregion

		/* ここから先は、自分専用ルーチン */
		private string LoadEntry( TextReader r )
		{
			string strLine;
			StringBuilder pcBuff = new StringBuilder(2048);

			strLine = r.ReadLine();
			if( strLine == null ){
				throw( new Exception( "不正なレスポンス" ) );
			}

			// Lines are joined without separators, so the post region reaches the parser as one
			// line and its line breaks are lost.
			while( strLine.IndexOf( s_strEntryEnd ) == -1 ) 
				{
					pcBuff.Append( strLine );

					strLine = r.ReadLine();
					if( strLine == null )
					{
						throw( new Exception( "不正なレスポンス" ) );
					}
				}

			return pcBuff.ToString();
		}

		private void PerseEntry( string strEntry )
		{
			CMyHtmlPerser pcPerser = new CMyHtmlPerser( strEntry );

			// Each Sub call searches the whole region again, so the order of these three
			// extractions does not matter.
			m_strTitle = pcPerser.Sub( "<p class=\"blogTitle\">" ).Trim();
			m_strBody  = pcPerser.Sub( "<div class=\"blogBody\">" ).Trim();

			string strPostFoot = pcPerser.Sub( "<p class=\"postfoot\" style=\"font-size: 12px; color: #666666;\">" ).Trim(); 
				
			m_strAuther   = PerseAuther( strPostFoot );
			m_pcDateTime  = PerseDateTime( strPostFoot );
		}

		private string PerseAuther( string strPostFoot )
		{

			// The greedy pattern takes the text of the last link in the footer.
			Regex regexAuther = new Regex("<a .+>(.+)</a>" );

			Match m = regexAuther.Match( strPostFoot );
			if( m.Success )
			{
				return m.Groups[1].ToString();
			}
			
			return "";
		}

		private DateTime PerseDateTime( string strPostFoot )
		{

			Regex regexDate = new Regex( "posted on ([a-zA-Z]+, [a-zA-Z]+ \\d+, \\d+ \\d+:\\d+ ..)", RegexOptions.IgnoreCase );

			Match m = regexDate.Match( strPostFoot );
			
			if( m.Success )
			{
				string str = m.Groups[1].ToString();

				// Unlike CComment, a matched date that does not fit the format is not caught here
				// and throws.
				return DateTime.ParseExact(
					str,
					"dddd, MMMM dd, yyyy h:mm tt",
					new CultureInfo("en-US") );

			}

			return DateTime.MinValue;

		}

		public int CompareTo( object obj )
		{
			// obj must be a CEntry, since it is cast without a check.
			return this.Date.CompareTo( ((CEntry)obj).Date );
		}

	}


	/// <summary>
	/// CEntrySortLess の概要の説明です。
	/// </summary>
	public class CEntrySortLess : IComparer
	{
		public int Compare(object x, object y)
		{
			return ((CEntry)x).CompareTo(y);
		}
	}

		

	/// <summary>
	/// CEntrySortGreater の概要の説明です。
	/// </summary>
	public class CEntrySortGreater : IComparer
	{
		public int Compare(object x, object y)
		{
			// Negating the ascending comparison sorts newest first.
			return -((CEntry)x).CompareTo(y);
		}
	}

	/// <summary>
	/// Entries stay in insertion order, and the grouped writer expects them sorted by date.
	/// </summary>
	public class CEntryCollection : ArrayList
	{
	}
}
