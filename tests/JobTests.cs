using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace expot_ts
{
	public class CUsageTest
	{
		[Theory]
		[InlineData( "" )]
		[InlineData( "/o?z USER" )]
		[InlineData( "-o USER" )]
		public void MalformedCommandLinePrintsUsage( string strArgs )
		{
			// A null proxy leaves http_proxy unset, and RemoveEmptyEntries turns the empty case
			// into no arguments at all. Run asserts a zero exit code, so printing usage must still
			// exit with zero.
			string strOut = CProgramRunner.Run( null, strArgs.Split( ' ', StringSplitOptions.RemoveEmptyEntries ) );

			Assert.StartsWith( "Usage:", strOut );
			Assert.Contains( "export_ts [option] user_id", strOut );
		}
	}

	/// <summary>
	/// Each export job against the blog site's stand-in, serving blogs/sample.xml.
	/// </summary>
	public class CExportTest : IClassFixture<CBlogServerFixture>
	{
		private string m_strProxy;

		public CExportTest( CBlogServerFixture pcServer )
		{
			m_strProxy = pcServer.Proxy;
		}

		/// <summary>
		/// Sorting by body ticks and comparing whole serialized elements makes the check ignore the
		/// order entries are written in. It still fails on any differing attribute, text or
		/// comment.
		/// </summary>
		private static string[] EntriesByDate( XDocument d )
		{
			return d.Root.Elements( "entry" ).OrderBy( e => (long)e.Element( "body" ).Attribute( "ticks" ) ).Select( e => e.ToString() ).ToArray();
		}

		[Fact]
		public void XmlExportWritesEachEntryWithItsComments()
		{
			string strFile = Path.GetTempFileName();
			try
			{
				CProgramRunner.Run( m_strProxy, "/ox", strFile, "sample" );

				XDocument pcSample = XDocument.Load( Path.Combine( AppContext.BaseDirectory, "blogs", "sample.xml" ) );
				Assert.Equal( EntriesByDate( pcSample ), EntriesByDate( XDocument.Load( strFile ) ) );
			}
			finally
			{
				File.Delete( strFile );
			}
		}

		[Fact]
		public void HatenaDiaryExportWritesOneDayPerEntry()
		{
			XDocument d = XDocument.Parse( CProgramRunner.Run( m_strProxy, "/o?d", "sample" ) );

			// Five entries give five days, two of them dated 2005-01-20; the blog export below
			// merges those two, leaving four.
			Assert.Equal( 5, d.Root.Elements( "day" ).Count() );
			Assert.Equal( 2, d.Root.Elements( "day" ).Count( e => (string)e.Attribute( "date" ) == "2005-01-20" ) );

			XElement pcDay = d.Root.Elements( "day" ).Single( e => (string)e.Attribute( "title" ) == "はじめまして" );
			Assert.Equal( "2005-01-15", (string)pcDay.Attribute( "date" ) );
			Assert.Equal( "\nブログを始めました。<br />よろしく。<div class=\"quote\"><div>引用</div></div>", (string)pcDay.Element( "body" ) );

			XElement pcComment = pcDay.Element( "comments" ).Elements( "comment" ).First();
			Assert.Equal( "hanako", (string)pcComment.Element( "username" ) );
			Assert.Equal( "おめでとう！", (string)pcComment.Element( "body" ) );
			// Posted 2005-01-16 08:05 in Japan, 2005-01-15 23:05 UTC.
			Assert.Equal( "1105830300", (string)pcComment.Element( "timestamp" ) );
			Assert.Equal( 2, pcDay.Element( "comments" ).Elements( "comment" ).Count() );
		}

		[Fact]
		public void HatenaBlogExportMergesTheEntriesOfOneDay()
		{
			string strOut = CProgramRunner.Run( m_strProxy, "/o?b", "sample" );
			Assert.Equal( strOut, CProgramRunner.Run( m_strProxy, "/o?m", "sample" ) );

			XDocument d = XDocument.Parse( strOut );
			Assert.Equal( 4, d.Root.Elements( "day" ).Count() );

			XElement pcDay = d.Root.Elements( "day" ).Single( e => (string)e.Attribute( "date" ) == "2005-01-20" );
			// Both entries of that day share one body, each under its own heading, and the
			// untitled one appears as (notitle).
			Assert.Equal( "*[theSpoke](notitle)\n\nタイトルを忘れた。\n\n*[theSpoke]夜\n\n夕食はカレー。\n\n", (string)pcDay.Element( "body" ) );
			Assert.Equal( "おいしそう", (string)pcDay.Element( "comments" ).Element( "comment" ).Element( "body" ) );
		}

		[Theory]
		[InlineData( "/s" )]
		[InlineData( "/S" )]
		public void SortOptionOrdersEntriesByDate( string strSort )
		{
			XDocument d = XDocument.Parse( CProgramRunner.Run( m_strProxy, strSort, "/ox", "sample" ) );

			long[] alTicks = d.Root.Elements( "entry" ).Select( e => (long)e.Element( "body" ).Attribute( "ticks" ) ).ToArray();
			long[] alSorted = alTicks.OrderBy( l => l ).ToArray();
			// /s expects ascending ticks, /S descending.
			Assert.Equal( strSort == "/s" ? alSorted : alSorted.Reverse().ToArray(), alTicks );
		}
	}
}
