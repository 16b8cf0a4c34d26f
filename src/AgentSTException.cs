using System;

namespace CertImportTool {
	/// <summary>
	/// 代理人証明書リストを取得することができない場合の例外クラス
	/// </summary>
	class AgentSTException : Exception {
		/// <summary>
		/// AgentSTException クラスの新しいインスタンスを初期化します。
		/// </summary>
		public AgentSTException() {}
		
		/// <summary>
		/// AgentSTException クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="Message">System.String.エラーの詳細を取得します。</param>
		public AgentSTException(String Message) : base(Message) {}
	}
}
