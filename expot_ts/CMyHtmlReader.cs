/*
 * A StreamReader over an HTTP response body, built by CreateStream. It sends the request with a
 * Japanese Accept-Language header and decodes with the response's charset, or UTF-8 when none is
 * given.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;

namespace expot_ts
{
	/// <summary>
	/// MyHtmlReader の概要の説明です。
	/// </summary>
	public class CMyHtmlReader : StreamReader, IDisposable
	{
		private WebRequest m_pcReqest;
		private WebResponse m_pcResponse;
		private static string s_strAcceptLangage = "Accept-Language: ja";

		public static CMyHtmlReader CreateStream( string url )
		{
			WebRequest req = WebRequest.Create( url );
			req.Headers.Add( s_strAcceptLangage );
			WebResponse res = req.GetResponse();
			
			return new CMyHtmlReader( req, res );
		}
		
		private CMyHtmlReader( WebRequest pcReq, WebResponse pcRes ) :
		    base( pcRes.GetResponseStream(), GetEncoding( pcRes ) )
		{
			m_pcReqest  = pcReq;
			m_pcResponse = pcRes;
		}


		public void SkipNext( string strFind )
		{
			SkipNext( strFind, this );
		}

		/// <summary>
		/// Consumes lines up to and including the first one that contains strFind, so the next
		/// ReadLine returns the line after it. If no line matches, the reader is left at end of
		/// stream.
		/// </summary>
		public static void SkipNext( string strFind, TextReader r )
		{
			for( string strLine = r.ReadLine();
				strLine != null;
				strLine = r.ReadLine() )
			{
				if( strLine.IndexOf( strFind ) != -1 ) break;
			}

		}


		private static Encoding GetEncoding( WebResponse pcRes )
		{
			
			// Everything after charset= is taken as the name, so text/html; charset=utf-8 yields
			// utf-8.
			Regex r = new Regex( "charset=(.+)", RegexOptions.IgnoreCase );
			Match m = r.Match( pcRes.ContentType );
			
			if( m.Success )
			{
				return Encoding.GetEncoding( m.Groups[1].ToString() );
			}
			else
			{
				return Encoding.UTF8;
			}
		}

		/// <summary>
		/// Because the class lists IDisposable again, a using block calls this method, which closes
		/// the web response.
		/// </summary>
		public new void Dispose()
		{
			this.m_pcResponse.Close();
		}
	}
}
