/*
 * Holds blog comments and parses them from the comment region of a post page. PerseComment reads
 * on from where the post's own region ended and splits the lines into one block per comment
 * heading. AppendComment then turns each block that fits the expected markup into a CComment.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using System.Globalization;

namespace expot_ts
{
	
	/// <summary>
	/// CComment の概要の説明です。
	/// </summary>
	public class CComment
	{
		private string m_strAuther;
		private string m_strBody;
		private string m_strID;
		private DateTime m_cDateTime;

		public CComment( string strAuther, string strBody, string strDateTime, string strID )
		{
			m_strAuther = strAuther;
			m_strBody = strBody;
			m_strID = strID;

			// A date that does not fit the exact en-US format becomes DateTime.MinValue rather
			// than an error.
			try
			{
				m_cDateTime = DateTime.ParseExact( strDateTime, "dddd, MMMM dd, yyyy h:mm tt",new CultureInfo("en-US") );
			}
			catch( Exception )
			{
				m_cDateTime = DateTime.MinValue;
			}
	    }


		public string Auther
		{
			get{ return m_strAuther; }

		}


		public string Body
		{
			get{ return m_strBody; }
		}

		public DateTime Date
		{
			get{ return m_cDateTime; }
		}

		public string ID
		{
			get{ return m_strID; }
		}

	}

	/// <summary>
	/// CommentCollection の概要の説明です。
	/// </summary>
	public class CCommentCollection : ArrayList
	{
		public CCommentCollection()
		{
		}

		public void PerseComment( TextReader pcReader )
		{

			StringBuilder strBuff = new StringBuilder(1024);

			SkipToCommentArea( pcReader );

			bool bFound = false;
			string strLine;

			strLine = pcReader.ReadLine();
			// Lines are trimmed and joined with no separator, so each comment's markup becomes one
			// line that the regex in AppendComment can match across the original line breaks.
			while( strLine.IndexOf( s_strEndComment ) == -1 ) 
			{
				strBuff.Append( strLine.Trim() );

				strLine = pcReader.ReadLine();
				if( strLine == null )
				{
					throw( new Exception( "不正なレスポンス" ) );
				}
				else if( strLine.IndexOf( s_strSep ) != -1 )
				{
					// A heading line ends the previous block and starts a new one, and it is
					// appended to the new buffer on the next pass. Text before the first heading
					// is dropped.
					if( bFound ) AppendComment( strBuff.ToString() );

					bFound = true;
					strBuff = new StringBuilder(1024);
				}

			}

			if( bFound ) AppendComment( strBuff.ToString() );

		}

		private string SkipToCommentArea( TextReader r )
		{
		
			string strLine = r.ReadLine();
			if( strLine == null ){
				throw( new Exception( "不正なレスポンス" ) );
			}

			// Stops on the first line holding the marker; PerseComment then reads until the
			// marker's next occurrence.
			while( strLine.IndexOf( s_strEndComment ) == -1 ) 
			{
				strLine = r.ReadLine();
				if( strLine == null )
				{
					throw( new Exception( "不正なレスポンス" ) );
				}
			}


			return strLine;

		}

		private void AppendComment( string str )
		{

			Regex regexComment = new Regex( "<h4 class=\"txt3\" >" +
				"<a id=\".+\" Title=\"permalink\" href=\".+\">#</a>" +
				"<span><a name=\"(\\d+)\"></a> @ ([a-zA-Z]+, [a-zA-Z]+ \\d+, \\d+ \\d+:\\d+ ..)</span></h4>" + 
				"(.+)" +//本文
				"<p class=\"posteds\">" +
				"<a id=\".+\" title=\".+\" target=\"_blank\">(.+)</a>" +//投稿者
				"</p>"
				,RegexOptions.IgnoreCase );

			Match m = regexComment.Match(str);

			// Blocks that do not match are skipped. The groups are passed in the constructor's
			// order: author, body, date text, id.
			if( m.Success )
			{

				GroupCollection pcGroup = m.Groups;

				this.Add( new CComment(
					pcGroup[4].ToString(),
					pcGroup[3].ToString(),
					pcGroup[2].ToString(),
					pcGroup[1].ToString()
					)
					);
				}
		}

		private static string s_strEndComment = "CommunityServer.Blogs.Controls.EntryComments --";
		private static string s_strSep = "<h4 class=\"txt3\"";

	}
}
