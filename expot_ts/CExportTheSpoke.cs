//
// CExportTheSpoke.cs   the spoke からデータを抽出する。
//

using System;
using System.Threading;
using System.Text;
using System.IO;

namespace expot_ts
{
	public class CExportTheSpoke
	{
		/// <summary>
		/// The user ID is appended directly to this to form the address of the top page.
		/// </summary>
		private static string s_strBaseURL = "http://thespoke.net/blogs/";


		/// <summary>
		/// Always taken from the last command-line argument; options are read only from the
		/// arguments before it.
		/// </summary>
		private string					m_strUserID;

		
		// 並べ替えの有無
		private enum ESortType
		{
			ST_None,
			ST_Less,
			ST_Greater
		}
		ESortType						m_eSortType = ESortType.ST_None;

		// 出力タイプ
		private enum EOutputType
		{
			OT_XML,
			OT_Hatena_Diary,
			OT_Hatena_Midasi,
			OT_Hatena_Blog = OT_Hatena_Midasi
		}
		EOutputType						m_eOutType = EOutputType.OT_XML;
		/// <summary>
		/// Empty means standard output; it is set only by the argument that follows an /o option.
		/// </summary>
		string							m_strOutputFileName = "";


		public CExportTheSpoke(string[] astrCommandLine)
		{
			PerseCommandLine(astrCommandLine);
		}

		private void PerseCommandLine(string[] astrCommandLine)
		{
			// Stops one short of the end so the trailing user ID is never read as an option.
			for (int i = 0; i < astrCommandLine.Length - 1; ++i)
			{
				string str = astrCommandLine[i];

				if (str.Length < 2)
				{
					continue;
				}
				// Non-option arguments are skipped here, and so are unknown option letters in the
				// switch below.
				if (str[0] != '-' && str[0] != '/')
				{
					continue;
				}

				switch (str[1])
				{
					case 'S':
						m_eSortType = ESortType.ST_Greater;
						break;
					case 's':
						m_eSortType = ESortType.ST_Less;
						break;
					case 'o':
						switch (str[2])
						{
							case '?':
								switch (str[3])
								{
									case 'd':
										m_eOutType = EOutputType.OT_Hatena_Diary;
										break;
									case 'm':
										m_eOutType = EOutputType.OT_Hatena_Midasi;
										break;
									case 'b':
										m_eOutType = EOutputType.OT_Hatena_Blog;
										break;
									default:
										// Error
										throw new InvalidArgmentException();
								}
								break;
							case 'x':
								m_eOutType = EOutputType.OT_XML;
								break;
						}

						// The argument after /o.. becomes the file name unless it is the last one:
						// for "/ox out.xml user_id", i moves to 1 and 1 < 2, so out.xml is used;
						// for "/ox user_id", 1 < 1 fails and output stays on standard output.
						if (++i < astrCommandLine.Length - 1)
						{
							m_strOutputFileName = astrCommandLine[i];
						}

						break;
					default:
						break;
				}
			}


			m_strUserID = astrCommandLine[astrCommandLine.Length - 1];
		}




		private CEntryCollection GetWebLog()
		{
			// the spoke のトップページの取得
			string			strTopURL = s_strBaseURL + m_strUserID;


			TextWriter		twErr = Console.Error;
			// Progress goes to standard error so it never mixes with entries written to standard
			// output.
			twErr.WriteLine("Entry のある月を抽出します...");
			twErr.WriteLine(strTopURL);
			CEntryMonthCollection entryMonthList = new CEntryMonthCollection();
			entryMonthList.Perse(strTopURL);


			// 月ごとのエントリタイトルの取得
			foreach (CEntryMonth monthEntry in entryMonthList)
			{
				// サーバに負荷をかけないように sleep()
				Thread.Sleep(512);

				monthEntry.Perse();

				foreach (CEntry entry in monthEntry)
				{
					// サーバに負荷をかけないように sleep()
					Thread.Sleep(512);

					entry.Perse();
				}
			}


			// CEntryMonthCollection から CEntryCollection に要素をコピーする。
			twErr.Write("取得完了... ");
			// Entries are kept in month order, then in each month's own order, until Sort reorders
			// them.
			CEntryCollection	entryList = new CEntryCollection();
			foreach (CEntryMonth monthEntry in entryMonthList)
			{
				foreach (CEntry entry in monthEntry)
				{
					entryList.Add(entry);
				}
			}

			twErr.WriteLine("/ total " + entryList.Count + "entry(s)");
			return entryList;
		}

		private void Sort(CEntryCollection pcEntryList)
		{
			switch (m_eSortType)
			{
				case ESortType.ST_Greater:
					pcEntryList.Sort(new CEntrySortGreater());
					break;
				case ESortType.ST_Less:
					pcEntryList.Sort(new CEntrySortLess());
					break;
				case ESortType.ST_None:
				default:
					break;
			}
		}





		private IEntryWriter CreateWriter()
		{
			TextWriter		strWriter;

			if (m_strOutputFileName == "")
			{
				strWriter = Console.Out;
			}
			else
			{
				// Overwrites any existing file and writes UTF-8.
				strWriter = new StreamWriter(m_strOutputFileName, false, Encoding.UTF8);
			}

			// 出力タイプからインスタンスを生成する。
			switch (m_eOutType)
			{
				case EOutputType.OT_XML:
					return new XmlEntryWriter(strWriter);
				case EOutputType.OT_Hatena_Diary:
					return new CHatenaDiaryWriter(strWriter);
				case EOutputType.OT_Hatena_Midasi:
					// Both /o?m and /o?b reach this case, because OT_Hatena_Blog has the same
					// value as OT_Hatena_Midasi.
					return new CHatenaBlogWriter(strWriter);
				default:
					throw new Exception("不明な出力タイプ");
			}
		}




		public void Main()
		{
			// Everything is fetched first, then sorted in place, and only then written in a single
			// pass.
			CEntryCollection	entryList = GetWebLog();

			Sort(entryList);

			CreateWriter().Main(entryList);
		}
	}
}
