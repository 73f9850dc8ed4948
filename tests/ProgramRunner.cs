using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace expot_ts
{
	/// <summary>
	/// Runs a program of the test's output folder as a user does: "dotnet NAME.dll ARGS".
	/// </summary>
	public static class CProgramRunner
	{
		public static ProcessStartInfo MakeStart( string strDll, params string[] astrArgs )
		{
			ProcessStartInfo psi = new ProcessStartInfo( "dotnet" );
			psi.ArgumentList.Add( Path.Combine( AppContext.BaseDirectory, strDll ) );
			foreach( string str in astrArgs )
			{
				psi.ArgumentList.Add( str );
			}
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			psi.StandardOutputEncoding = Encoding.UTF8;
			return psi;
		}

		/// <summary>
		/// Runs export_ts with http_proxy set to strProxy; returns its standard output.
		/// </summary>
		public static string Run( string strProxy, params string[] astrArgs )
		{
			ProcessStartInfo psi = MakeStart( "export_ts.dll", astrArgs );
			if( strProxy != null )
			{
				psi.Environment["http_proxy"] = strProxy;
			}

			using( Process p = Process.Start( psi ) )
			{
				Task<string> pcErr = p.StandardError.ReadToEndAsync();
				string strOut = p.StandardOutput.ReadToEnd();
				p.WaitForExit();

				Assert.True( p.ExitCode == 0, pcErr.Result );
				return strOut;
			}
		}
	}

	/// <summary>
	/// Starts the blog site's stand-in (stubs/BlogServer) on a free port over the sample blogs.
	/// </summary>
	public class CBlogServerFixture : IDisposable
	{
		private Process m_pcServer;
		private string m_strProxy;

		public CBlogServerFixture()
		{
			TcpListener l = new TcpListener( IPAddress.Loopback, 0 );
			l.Start();
			int nPort = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();

			m_pcServer = Process.Start( CProgramRunner.MakeStart( "BlogServer.dll", nPort.ToString(), Path.Combine( AppContext.BaseDirectory, "blogs" ) ) );
			m_pcServer.BeginOutputReadLine();
			m_pcServer.BeginErrorReadLine();
			m_strProxy = "http://127.0.0.1:" + nPort;

			// Waits up to ten seconds for the server to listen.
			for( int i = 0; ; i++ )
			{
				try
				{
					using( new TcpClient( "127.0.0.1", nPort ) ) break;
				}
				catch( SocketException ) when ( i < 100 )
				{
					Thread.Sleep( 100 );
				}
			}
		}

		public string Proxy
		{
			get{ return m_strProxy; }
		}

		public void Dispose()
		{
			m_pcServer.Kill();
			m_pcServer.WaitForExit();
		}
	}
}
