/*
 * Wraps a CEntry for the diary writers, passing through its title, date and comments. It produces
 * a body with lower-case element names and simplified paragraph and break tags.
 */
using System.Text.RegularExpressions;
using System;

namespace expot_ts
{
	/// <summary>
	/// CHatenaEntryAdapter の概要の説明です。
	/// </summary>
	public class CHatenaEntryAdapter
	{
		public static Regex m_pcBeginElementToLowerCase = new Regex("<(\\w+).*?>");
		public static Regex m_pcEndElementToLowerCase   = new Regex("</(\\w+)>");
		
		private CEntry m_pcEntry;
		
		public CHatenaEntryAdapter( CEntry e )
		{
			m_pcEntry = e;
		}
		
		private string BeginTagToLowerEvaluter( Match m )
		{
			return ToLowerEvaluter( m, 1 );
		}
		
		private string EndTagToLowerEvaluter( Match m )
		{
			return ToLowerEvaluter( m, 2 );
		}

		/// <summary>
		/// Only the element name is lowercased: len is group 1's length and nOffset skips the &lt;
		/// or &lt;/, so &lt;DIV Class=X&gt; becomes &lt;div Class=X&gt;.
		/// </summary>
		private string ToLowerEvaluter( Match m, int nOffset )
		{
			/* 大文字にaが含まれている場合を想定 */
			
			char[] a = m.ToString().ToCharArray();
			int len = m.Groups[1].ToString().Length;

			for(int i=0; i < len; i++)
			{
				a[nOffset+i] = char.ToLower( a[nOffset+i] );
			}
			
			return new string( a );
		}
		
		public string Title{ get{ return m_pcEntry.Title; } }
		
		public CCommentCollection Comments{ get{ return m_pcEntry.Comments; } }
		
		public DateTime Date{ get{ return m_pcEntry.Date; } }
		
		public string GetBody()
		{
			string strResult = m_pcEntry.Body;

			//大文字要素名を変換
			strResult = m_pcBeginElementToLowerCase.Replace(
				              strResult,
				              new MatchEvaluator( BeginTagToLowerEvaluter )
							  );
			strResult = m_pcEndElementToLowerCase.Replace(
				              strResult,
				              new MatchEvaluator( EndTagToLowerEvaluter )
							  );

			//完全にHatenaと実装依存すると思われる
			strResult = strResult.Replace( "</p>", "" );
			// Like the </p> removal above, these exact-case replacements rely on the lowercasing,
			// so <BR> and <P> are caught as well. A p tag with attributes is left as is.
			strResult = strResult.Replace( "<br>", "<br />" );
			strResult = strResult.Replace( "<p>", "\r\n" );


			return strResult;
		}
	}
}
