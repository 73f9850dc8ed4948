/*
 * Program entry point: Main_ rejects an empty argument list, then builds CExportTheSpoke, whose
 * constructor parses the options, and any exception in either step prints the usage text instead
 * of exporting. The export itself runs after the try block, so errors while fetching or writing
 * are not turned into usage output.
 */
using System;
using System.IO;


namespace expot_ts
{
	// ここで処理の主なスタートを記述する。
	// 同時にコマンドライン引数処理を行う。
	class InvalidArgmentException : Exception
	{
		public InvalidArgmentException()
		{
		}
		public InvalidArgmentException(string str) : base(str)
		{
		}

		public InvalidArgmentException(string str, Exception e)
			: base(str, e)
		{
		}
	}


	class CommandLineProgram
	{
		[STAThread]
		static void Main(string[] args)
		{
			(new CommandLineProgram()).Main_(args);
		}

		/// <summary>
		/// The usage text goes to standard output, not to standard error.
		/// </summary>
		private void Usage()
		{
			TextWriter		tw = Console.Out;

			tw.WriteLine("Usage:");
			tw.WriteLine("export_ts [option] user_id");
			tw.WriteLine();
			tw.WriteLine("  /o.. [filename] 出力するファイルの形式を指定します。");
			tw.WriteLine("     /ox          独自の xml フォーマットで出力します。");
			tw.WriteLine("     /o?d         はてなダイアリー 日記モード で出力します。");
			tw.WriteLine("     /o?m         はてなダイアリー 見出し別ページ で出力します。");
			tw.WriteLine("     /o?b         はてなダイアリー ブログモード で出力します。");
			tw.WriteLine("                  ファイル名が省略された場合、標準出力に出力されます。");
			tw.WriteLine();
			tw.WriteLine("  /s              出力エントリー順序を、書き込み日付の昇順でソートします。");
			tw.WriteLine("  /S              出力エントリー順序を、書き込み日付の降順でソートします。");
			tw.WriteLine();
			tw.WriteLine("オプションの指定は一のグループずつ行なってください。");
			tw.WriteLine("  × /sox filename.xml");
			tw.WriteLine("  ○ /s /ox filename.xml");
			tw.WriteLine();
			tw.WriteLine("バグを発見したら、自分で頑張って修正してください。");
			tw.WriteLine("ちなみに、やっつけコード && 大してデバッグしてないので、探してみるのも面白いかも :)");
		}

		private void Main_(string[] args)
		{
			CExportTheSpoke		cExport;
			try
			{
				// With no arguments there is no user ID, which the parser always reads from the
				// last argument.
				if (args.Length == 0)
				{
					throw new InvalidArgmentException();
				}

				cExport = new CExportTheSpoke(args);
			}
			catch (Exception)
			{
				Usage();
				return;
			}

			cExport.Main();
		}
	}
}
