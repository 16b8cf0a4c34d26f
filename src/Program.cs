using System;
using System.Windows.Forms;

namespace CertImportTool
{
	/// <summary>
	/// アプリケーションのエントリ ポイント
	/// </summary>
	static class Program
	{
		/// <summary>
		/// 証明書ストア表示フォームをメイン ウィンドウとして実行します。
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new CertificateStoreForm());
		}
	}
}
