/*
 * Finds the compiled help file beside the running assembly that matches the current culture, and
 * opens it for a parent form. The file name comes from the two-letter language name. Unlisted
 * languages, and every Chinese culture except zh-CN, get the English file. If the chosen file does
 * not exist, the English path is returned instead. ShowHelp checks that this path exists and
 * otherwise throws NotHelpFileException carrying a translated message.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace CertImportTool {
	
	/// <summary>
	/// ヘルプファイルが存在しない場合の例外クラス。
	/// </summary>
	class NotHelpFileException : Exception {
		/// <summary>
		/// NotHelpFileException クラスの新しいインスタンスを初期化します。
		/// </summary>
		public NotHelpFileException()
			: this(TorvidexLocalize.Instance.Loc("There is no help file. Install the software again.")) {}
		
		/// <summary>
		/// NotHelpFileException クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="Message">System.String。エラーの詳細を取得します。</param>
		public NotHelpFileException(String Message) : base(Message) {}
	}
	/// <summary>
	/// アプリケーションのヘルプを表示する機能の定義を表します。
	/// </summary>
	class TorvidexHelp
	{
		/// <summary>
		/// ヘルプファイルのパス
		/// </summary>
		private string helpPath {
			// The path is rebuilt on every read, so a later culture change on the thread is picked
			// up by the next call.
			get {
				// 実行ファイルのディレクトリ
				string exePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
				string exeDirPath =Path.GetDirectoryName(exePath);
				if(!exeDirPath.EndsWith(@"\"))
				{
					exeDirPath += @"\";
				}
				//本体のヘルプファイルのパス
				string returnPath = exeDirPath;
				switch(System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName) {
					//日本語
					case "ja":
						returnPath += "S2FTP_JP.chm";
						break;
					//韓国語
					case "ko":
						returnPath += "S2FTP_KR.chm";
						break;
					//スペイン語
					case "es":
						returnPath += "S2FTP_SP.chm";
						break;
					//英語
					case "en":
						returnPath += "S2FTP_EN.chm";
						break;
					//フランス語
					case "fr":
						returnPath += "S2FTP_FR.chm";
						break;
					//イタリア語
					case "it":
						returnPath += "S2FTP_IT.chm";
						break;
					//オランダ語
					case "nl":
						returnPath += "S2FTP_DU.chm";
						break;
					//中国語
					case "zh":
						// Chinese needs the full culture name: zh-TW, for example, also has zh as
						// its two-letter name and falls to the English file.
						switch(System.Threading.Thread.CurrentThread.CurrentCulture.Name) {
							//簡体字
							case "zh-CN":
								returnPath += "S2FTP_CN.chm";
								break;
							//繁体字
							default:
								returnPath += "S2FTP_EN.chm";
								break;
						}
						break;
					//ドイツ語
					case "de":
						returnPath += "S2FTP_GE.chm";
						break;
					//トルコ語
					case "tr":
						returnPath += "S2FTP_TR.chm";
						break;
					//規定値
					default:
						returnPath += "S2FTP_EN.chm";
						break;
				}
				if (File.Exists(returnPath)) return returnPath;
				// This fallback path is not checked here; isExistHelp tests it.
				return exeDirPath+"S2FTP_EN.chm";
			}
		}
		/// <summary>
		/// ヘルプファイルが存在するかを取得します。
		/// </summary>
		public bool isExistHelp {
			get {
				if (File.Exists(helpPath)) return true;
				return false;
			}
		}
		/// <summary>
		/// TorvidexHelp クラスの新しいインスタンスを初期化します。
		/// </summary>
		public TorvidexHelp() {}
		
		/// <summary>
		/// ヘルプを表示する処理を行います。
		/// </summary>
		/// <param name="parent">ヘルプを表示する親フォーム</param>
		public void ShowHelp(Form parent) {
			// helpPath is computed twice here, once for the check and once for the call.
			if (isExistHelp == false) throw new NotHelpFileException();
			Help.ShowHelp(parent, helpPath);
		}
	}
}
