/*
 * Extracts the inner text of an HTML element, found by its literal opening tag, by counting nested
 * tags of the same name until the matching close tag. Sub sets the element name that IsBeginTag
 * and IsEndTag compare against, so those helpers rely on Sub running first.
 */
using System;
using System.Text.RegularExpressions;

namespace expot_ts
{
	/// <summary>
	/// MyHtmlPerser の概要の説明です。
	/// </summary>
	public class CMyHtmlPerser
	{
		private string m_string;
		private string m_strElementName;

		public CMyHtmlPerser( string str )
		{
			m_string = str;
		}


		public string Sub( string begin_tag )
		{
	
			int nBeginPos = m_string.IndexOf( begin_tag );
			if( nBeginPos == -1 )
			{
				return null;
			}

			m_strElementName = GetElement( begin_tag );

			int nNowPos = m_string.IndexOf( "<", nBeginPos+1 );
			int nNest = 1;
			int nEndPos = nBeginPos;

		
			// For <div class="b">x<div>y</div>z</div>, the count goes 1, 2, 1, 0 and Sub returns
			// x<div>y</div>z.
			while( nNowPos != -1 )
			{
				if( IsBeginTag( nNowPos ) )
				{
					nNest++;
				}
				else if( IsEndTag( nNowPos ) )
				{
					if( --nNest == 0 )
					{
						nEndPos = nNowPos;
						break;
					}
				}
				nNowPos = m_string.IndexOf( "<", nNowPos+1 );

			}

			nBeginPos += begin_tag.Length;

			// Each call searches from the start of the string. With no matching close tag, nEndPos
			// stays at the tag start and the negative length makes Substring throw.
			return m_string.Substring( nBeginPos, nEndPos - nBeginPos );

		}

		private string GetElement( string str )
		{

			Regex r = new Regex( "<(\\w+)" );
			Match m = r.Match( str );

			if( ! m.Success )
			{
				throw( new Exception( "不正な要素指定" ) );
			}

			return m.Groups[1].ToString();
		}

		private bool IsBeginTag( int nNowPos )
		{
			return ( String.Compare( m_string,
				                     nNowPos+1,
				                     m_strElementName,
				                     0,
				                     m_strElementName.Length,
				                     true ) == 0 );
			
		}
		private bool IsEndTag( int nNowPos )
		{
			return ( m_string[nNowPos+1] == '/' &&
				     String.Compare( m_string,
				                     nNowPos+2,
				                     m_strElementName,
				                     0,
				                     m_strElementName.Length,
				                     true ) == 0 );
			
		}


	}
}
