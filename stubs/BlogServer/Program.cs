//
// Program.cs   A stand-in for the gone blog site (http://thespoke.net/blogs/USER).
//
// Serves FOLDER/USER.xml, in the format that export_ts /ox writes, as the pages that the program
// reads: the archive list, one page a month and one page an entry with its comments.
// Started as: dotnet run --project stubs/BlogServer -- PORT FOLDER   (listens on 127.0.0.1 only)
// The program reaches it through http_proxy, so requests come as "GET http://thespoke.net/...";
// they are answered by the path alone.
//

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

WebApplicationBuilder builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls( "http://127.0.0.1:" + args[0] );
WebApplication app = builder.Build();

app.Run( ( HttpContext ctx ) =>
{
	// "/blogs/USER..." : the user's file holds the whole site.
	string[] astrPath = ctx.Request.Path.Value.Split( '/' );
	string strFile = astrPath.Length > 2 && astrPath[1] == "blogs" ? Path.Combine( args[1], astrPath[2] + ".xml" ) : "";
	string strPage = null;

	if( File.Exists( strFile ) )
	{
		CBlogSite.MakePages( astrPath[2], XDocument.Load( strFile ) ).TryGetValue( ctx.Request.Path.Value, out strPage );
	}
	if( strPage == null )
	{
		return Results.NotFound().ExecuteAsync( ctx );
	}
	return Results.Content( strPage, "text/html; charset=utf-8" ).ExecuteAsync( ctx );
} );

app.Run();


/// <summary>
/// Lays out one blog as the site did, each page keyed by its path, each part on the lines that
/// the program's parser reads.
/// </summary>
static class CBlogSite
{
	private static CultureInfo s_pcEnUS = new CultureInfo( "en-US" );

	private static string Date( long lTicks )
	{
		return new DateTime( lTicks ).ToString( "dddd, MMMM dd, yyyy h:mm tt", s_pcEnUS );
	}

	private static DateTime EntryDate( XElement e )
	{
		return new DateTime( (long)e.Element( "body" ).Attribute( "ticks" ) );
	}

	public static Dictionary<string, string> MakePages( string strUser, XDocument pcBlog )
	{
		Dictionary<string, string> pcPages = new Dictionary<string, string>();
		string strTop = "/blogs/" + strUser;
		List<XElement> pcEntries = pcBlog.Root.Elements( "entry" ).ToList();

		// Months in the order that their first entry stands in the file.
		var pcMonths = pcEntries.GroupBy( e => EntryDate( e ).ToString( "yyyy/MM" ) );

		string strArchive = "<!-- CommunityServer.Blogs.Controls.ArchiveList -->\n";
		foreach( var pcMonth in pcMonths )
		{
			string strMonthPath = strTop + "/archive/" + pcMonth.Key + ".aspx";
			string strMonth = "<!-- CommunityServer.Blogs.Controls.EntryList -- -->\n";

			strArchive += "<a id=\"archive_" + pcMonth.Key + "\" href=\"" + strMonthPath + "\">"
				+ EntryDate( pcMonth.First() ).ToString( "MMMM yyyy", s_pcEnUS )
				+ " (" + pcMonth.Count() + ")</a>\n";

			foreach( XElement e in pcMonth )
			{
				int nIndex = pcEntries.IndexOf( e );
				XElement pcBody = e.Element( "body" );
				string strEntryPath = strTop + "/archive/" + EntryDate( e ).ToString( "yyyy/MM/dd" ) + "/" + nIndex + ".aspx";

				strMonth += "<a id=\"entry_" + nIndex + "\" href=\"" + strEntryPath + "\">他を読む</a>\n";

				string strEntry = "<!-- CommunityServer.Blogs.Controls.EntryView -- -->\n"
					+ "<p class=\"blogTitle\">" + (string)e.Attribute( "title" ) + "</p>\n"
					+ "<div class=\"blogBody\">" + pcBody.Value + "</div>\n"
					+ "<p class=\"postfoot\" style=\"font-size: 12px; color: #666666;\">posted on " + Date( EntryDate( e ).Ticks )
					+ " by <a href=\"" + strTop + "\">" + (string)pcBody.Attribute( "auther" ) + "</a></p>\n"
					+ "<!-- CommunityServer.Blogs.Controls.EntryView -- -->\n"
					+ "<!-- CommunityServer.Blogs.Controls.EntryComments -- -->\n"
					+ "<h3>Comments</h3>\n";

				foreach( XElement c in e.Descendants( "comment" ) )
				{
					string strID = (string)c.Attribute( "id" );
					string strAuther = (string)c.Attribute( "auther" );

					strEntry += "<h4 class=\"txt3\" ><a id=\"comment_" + strID + "\" Title=\"permalink\" href=\"" + strEntryPath + "#" + strID + "\">#</a>"
						+ "<span><a name=\"" + strID + "\"></a> @ " + Date( (long)c.Attribute( "tikcs" ) ) + "</span></h4>\n"
						+ c.Value + "\n"
						+ "<p class=\"posteds\"><a id=\"auther_" + strID + "\" title=\"" + strAuther + "\" target=\"_blank\">" + strAuther + "</a></p>\n";
				}
				pcPages[strEntryPath] = strEntry + "<!-- CommunityServer.Blogs.Controls.EntryComments -- -->\n";
			}
			pcPages[strMonthPath] = strMonth + "<!-- CommunityServer.Blogs.Controls.EntryList -- -->\n";
		}
		pcPages[strTop] = strArchive + "<!-- CommunityServer.Blogs.Controls.ArchiveList -->\n";

		return pcPages;
	}
}
