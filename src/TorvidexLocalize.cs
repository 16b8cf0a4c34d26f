/*
 * Holds one translation table as plain text and translates English UI strings through a single
 * shared instance. The header, up to the first empty line, has lines that begin with a locale
 * number and give, after '=', the prefix of that language's lines. The rest is blocks, each
 * starting with an English= line followed by lines for the other languages. SetLocaleID, and
 * AddLocalizeSrc when it loads a file, both recompute the language prefix. Loc therefore
 * translates only after a table is loaded and a prefix was found. The three check methods scan the
 * same text and return a report with line numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CertImportTool {
	/// <summary>
	/// アプリケーション用の多言語対応クラスの定義を表します。
	/// </summary>
	public sealed class TorvidexLocalize {
		/*----*/
		/*変数*/
		/*----*/
		/// <summary>
		/// クラスのインスタンス
		/// </summary>
		private static TorvidexLocalize locInstance{ get; set; }
		
		/// <summary>
		/// 言語キー
		/// </summary>
		private string searchKey{ get; set; }
		/// <summary>
		/// 言語資源
		/// </summary>
		private string locSource{ get; set; }

		/// <summary>
		/// 現在言語IDを取得します。
		/// </summary>
		public static int localeID {
			// Static, so it is shared by every caller; the private constructor resets it to 0, and
			// SetLocaleID is the only other writer.
			get;
			private set;
		}

		/// <summary>
		/// オブジェクトのインスタンスを取得します。
		/// </summary>
		public static TorvidexLocalize Instance {
			get  {
				// Created on first use; every caller of Instance gets this one object.
				if(locInstance == null) {
					locInstance = new TorvidexLocalize();
				}
				return locInstance;
			}
		}

		/// <summary>
		/// フォントスタイルを取得します。
		/// </summary>
		public static string FontStyle {
			get {
				// The translated entry carries font name and size separated by a slash. A
				// translation "Name/10" gives Name here and 10 from FontSize; text with no slash
				// or several slashes falls back to Segoe UI and 9.
				string str = Instance.Loc("Segoe UI/9");
				string[] strFont = str.Split('/');
				if (strFont.Length == 2) {
					return strFont[0];
				} else {
					return @"Segoe UI";
				}
			}
		}

		/// <summary>
		/// フォントサイズを取得します。
		/// </summary>
		public static int FontSize {
			get {
				string str = Instance.Loc("Segoe UI/9");
				string[] strFont = str.Split('/');
				if (strFont.Length == 2) {
					// A second part that is not an integer makes int.Parse throw.
					return int.Parse(strFont[1]);
				} else {
					return 9;
				}
			}
		}
		
		
		/*----------*/
		/*インスタンス*/
		/*----------*/
		/// <summary>
		/// TorvidexLocalize クラスの新しいインスタンスを初期化します。
		/// </summary>
		private TorvidexLocalize()
		{
			localeID = 0;
			searchKey = string.Empty;
			locSource = string.Empty;
		}
		
		/*----*/
		/*メソッド*/
		/*----*/
		/// <summary>
		/// 言語キーを取得します
		/// </summary>
		private void FindSearchKey() {
			// Scans only the header: the first empty line ends the search. For localeID 1041, the
			// first line starting with "1041" gives searchKey as everything after its first '='
			// (the whole line if it has no '='). With no match, searchKey becomes empty and Loc
			// stops translating.
			using (System.IO.StringReader sr = new System.IO.StringReader(locSource)) {
				while (sr.Peek() > -1) {
					string str = sr.ReadLine();
					if (str == string.Empty) break;
					if (str.StartsWith(localeID.ToString())) {
						searchKey = str.Substring(str.IndexOf('=') + 1);
						return;
					}
				}
			}
			searchKey = string.Empty;
		}

		/// <summary>
		/// 現在の言語IDを設定します。
		/// </summary>
		/// <param name="lcid">言語ID</param>
		public void SetLocaleID(int lcid) {
			localeID = lcid;
			FindSearchKey();
		}
		/// <summary>
		/// 言語資源を追加します。
		/// </summary>
		/// <param name="filePath">言語資源ファイルの場所</param>
		public void AddLocalizeSrc(string filePath) {
			// A missing file is ignored and the current table kept. An existing file replaces the
			// table rather than adding to it, and FileShare.ReadWrite lets it be read while
			// another process has it open for writing.
			if(File.Exists(filePath)) {
				using(FileStream fs = new FileStream(filePath, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
					using( StreamReader reader = new StreamReader( fs )) {
						string loc = reader.ReadToEnd();
						locSource = loc;
					}
				}
				FindSearchKey();
			}
		}
		/// <summary>
		/// 言語資源をクリアします。
		/// </summary>
		public void ClearLocalizeSrc() {
			// searchKey is left as it was, but with an empty table Loc finds nothing and returns
			// its inputs unchanged.
			locSource = string.Empty;
		}
		/// <summary>
		/// 複数行の文字を変換します。
		/// </summary>
		/// <param name="str_multiline">複数行の文字列</param>
		/// <returns>変換結果</returns>
		public string LocMultiline(string str_multiline) {
			string retStr = string.Empty;
			
			// CRLF is turned into LF so each line is translated once. The translated lines are
			// then joined with no separator, so "Open\r\nSave" becomes Loc("Open") followed
			// directly by Loc("Save").
			List<string> arryStr = new List<string>(str_multiline.Replace("\r\n","\n").Split('\n'));
			foreach(string str in arryStr) {
				retStr += Instance.Loc(str);
			}
			
			// Only an empty combined result, as from an empty input, returns the input itself.
			if(!string.IsNullOrEmpty(retStr)) {
				return retStr;
			} else {
				return str_multiline;
			}
		}
		/// <summary>
		/// 対象の文字を変換します。
		/// </summary>
		/// <param name="str">変換する文字列</param>
		/// <returns>変換結果</returns>
		public string Loc(string str) {
			// Finds the line exactly equal to "English=" plus the input, then takes the first
			// later line in that block starting with searchKey and returns what follows its first
			// '='. Lines starting with ':' are skipped, and an empty line ends the block, so a
			// language missing from a block keeps the English text. Any result containing '~' is
			// cut before its last '~', for example "Open~2" becomes "Open".
			string ret = str;
			if (searchKey != string.Empty) {
				string searchword = "English="+str;
				using (System.IO.StringReader sr = new System.IO.StringReader(locSource)) {
					bool sf = false;
					while (sr.Peek() > -1) {
						string loc = sr.ReadLine();
						if (loc.StartsWith(":")) continue;
						if (sf == false)
						{
							if (loc == searchword)
								sf = true;
						}
						else {
							if (loc == string.Empty) break;
							if (loc.StartsWith(searchKey)) {
								ret = loc.Substring(loc.IndexOf('=')+1);
								break;
							}
						}
					}
				}
			}
			//字幕の右側の不要な文字を除外
			if (ret.Contains("~"))
				ret = ret.Substring(0,ret.LastIndexOf('~'));
			return ret;
		}
		/// <summary>
		/// 言語コードのカルチャを取得します。
		/// </summary>
		/// <param name="lcid">言語コード</param>
		/// <returns>対応するカルチャ</returns>
		public static int GetStandardLCID(int lcid) {
			int retVal = lcid;
			// The low ten bits of a Windows LCID are the primary language, so every sublanguage of
			// a listed language maps to one fixed locale. For example, 0x0809 & 0x3FF = 0x09 picks
			// English_UnitedStates. Unlisted languages return lcid unchanged.
			int primaryLangID = ( lcid & 0x3FF );
			//LANG_ENGLISH 英語
			if ( primaryLangID == 0x09 )
			{
				retVal = (int)LCID.English_UnitedStates;
			}
			//LANG_DUTCH オランダ語
			else if ( primaryLangID == 0x13 )
			{
				retVal = (int)LCID.Dutch_Standard;
			}
			//LANG_ITALIAN イタリア語
			else if ( primaryLangID == 0x10 )
			{
				retVal = (int)LCID.Italian_Standard;
			}
			//LANG_GERMAN ドイツ語
			else if ( primaryLangID == 0x07 )
			{
				retVal = (int)LCID.German_Standard;
			}
			//LANG_FRENCH フランス語
			else if ( primaryLangID == 0x0C )
			{
				retVal = (int)LCID.French_Standard;
			}
			//LANG_SPANISH スペイン語
			else if ( primaryLangID == 0x0A )
			{
				retVal = (int)LCID.Spanish_TraditionalSort;
			}
			//LANG_SWEDISH スウェーデン語
			else if ( primaryLangID == 0x1D )
			{
				retVal = (int)LCID.Swedish;
			}
			//LANG_PORTUGUESE ポルトガル語
			else if ( primaryLangID == 0x16 )
			{
				retVal = (int)LCID.Portuguese_Brazil;
			}
			//LANG_KOREAN 韓国語
			else if ( primaryLangID == 0x12 )
			{
				retVal = (int)LCID.Korean;
			}
			//LANG_ROMANIAN ルーマニア語
			else if ( primaryLangID == 0x18 )
			{
				retVal = (int)LCID.Romanian;
			}
			
			return retVal;
		}
		/// <summary>
		/// 言語資源内の重複の可能性のあるタグをチェック
		/// </summary>
		/// <returns>チェック結果</returns>
		public string LocFileDuplicateCheck() {
			string retVal = string.Empty;
			List<string> lstArraySourceLine = new List<string>();		//チェック対象リスト
			List<string> lstArraySourceCheckList = new List<string>();	//チェック済文字列リスト

			int checklinenumber = 0;
			//チェック対象を抽出
			string checkline;
			using (System.IO.StringReader loc = new System.IO.StringReader(locSource)) {
				while (loc.Peek() > -1) {
					checklinenumber++;
					checkline = loc.ReadLine();
					// Kept lines are those not starting with ';', not empty, containing '=' and
					// not ending with '='. Each is stored as its 1-based line number, "行目 / " and
					// the line itself.
					if(!checkline.StartsWith(";") && checkline != string.Empty && checkline.Contains("=") && !checkline.EndsWith("="))
						lstArraySourceLine.Add(checklinenumber.ToString()+"行目 / "+checkline);
				}
			}
			//最終行を抽出
			string tmp;
			foreach(string searchdata in lstArraySourceLine)
			{
				tmp = string.Empty;
				
				string checksrc_removelines = searchdata.Substring(searchdata.IndexOf(" / ")+" / ".Length);
				// The compared value is the text after the first '=', so "English=Open" and
				// "French=Open" on different lines count as duplicates.
				checksrc_removelines = checksrc_removelines.Substring(checksrc_removelines.IndexOf("=")+1);
				//チェック対象外文字は省く
				if(lstArraySourceCheckList.Exists(delegate(string searchword) {return searchword == checksrc_removelines; }) == false ) {
					// hitcount starts at 1 for the line itself. The line is kept out of its own
					// comparison by comparing tagged strings, which differ for every line because
					// of the line number.
					int hitcount = 1;
					foreach(string searchword in lstArraySourceLine)
					{
						//同一データを除外
						if(searchdata != searchword) {
							string checked_removelines = searchword.Substring(searchword.IndexOf(" / ")+" / ".Length);
							checked_removelines = checked_removelines.Substring(checked_removelines.IndexOf("=")+1);
							//重複する文字が存在した場合
							if(checksrc_removelines == checked_removelines) {
								hitcount ++;
								tmp += searchword+"\r\n";
							}
						}
					}
					// A value is reported once: the first line that has it, then every other line
					// with the same value. It is then recorded so later lines with that value are
					// skipped.
					if(!string.IsNullOrEmpty(tmp)) {
				   		retVal += "検索ヒット数:"+hitcount + " / 検索ワード:" + checksrc_removelines +"\r\n";
						retVal += searchdata+"\r\n";						
						retVal += tmp +"\r\n";
				   		lstArraySourceCheckList.Add(checksrc_removelines);
					}
				}
			}
			
			return retVal;
		}
		/// <summary>
		/// 言語資源内の&の不正をチェック
		/// </summary>
		/// <returns>チェック結果</returns>
		public string LocFileAmpersandCheck() {
			string retVal = string.Empty;
			List<string> lstArraySource = new List<string>();
			bool flag = false;
			bool containsflag = false;
			
			//1エントリを抜き出してチェック
			int linenumber = 0;
			// An empty line is added at the end so the last entry is checked as well.
			using (System.IO.StringReader loc = new System.IO.StringReader(locSource+"\r\n\r\n")) {
				while (loc.Peek() > -1) {
					linenumber++;
					string retVal_loc = loc.ReadLine();
					// Comment lines are ignored entirely, so they neither end a block nor count
					// among its lines.
					if(retVal_loc.StartsWith(";")) continue;
					
					if(retVal_loc == string.Empty) {
						// At each empty line the lines gathered since the last one are checked,
						// but only when at least one of them contains '&'; a block with no '&'
						// anywhere is not reported.
						if(containsflag) {
							
							foreach( string retVal_validation_data in lstArraySource)
							{
								//チェック対象に&が含まれる場合
								if(retVal_validation_data.Contains("&"))
								{
									if(retVal_validation_data.EndsWith("&")) {
										retVal += "以下の翻訳文の文末に&が付加されています。"+"\r\n => "+retVal_validation_data + "\r\n\r\n";
									}
									// Counts ampersands by the change in length:
									// "French=&Fi&chier" has 16 characters and 14 without '&', so
									// k = 2 and the line is reported.
									int k = retVal_validation_data.Length - retVal_validation_data.Replace("&","").Length;
									if(k > 1) {
										retVal += "以下の翻訳文内に&が"+k+"個含まれています。"+"\r\n => "+retVal_validation_data + "\r\n\r\n";
									}
								}
								else
								{
									//含まれない場合
									retVal += "以下の翻訳文に&が含まれていません。その他の言語の翻訳文から&の有無を確認して下さい。"+"\r\n => "+retVal_validation_data + "\r\n\r\n";
								}
							}
						}
						flag = false;
						containsflag = false;
						lstArraySource.Clear();
					} else {
						// Lines before English= in a block are not collected; from English= on,
						// every line up to the blank one is.
						if(retVal_loc.StartsWith("English=")) flag=true;
						if(flag) {
							lstArraySource.Add(linenumber.ToString()+"行目 / "+retVal_loc);
							if(retVal_loc.Contains("&")) containsflag=true;
						}
					}
				}
			}
			// An empty report becomes the OK text, so the caller always gets a non-empty string.
			if(string.IsNullOrEmpty(retVal)) retVal = "チェックOK!";
			return retVal;
		}
		/// <summary>
		/// ダイアログクラス内で定義された隠しキーの重複チェック
		/// </summary>
		/// <returns>チェック結果</returns>
		public string LocFileDialogAccessKeyCheck() {
			string retVal = string.Empty;
			List<string> lstOutput = new List<string>();		//チェック対象文字列リスト
			List<string> lstLangID =  new List<string>();		//言語コードリスト
			List<string> lstDoubleQueryCheck = new List<string>();	//二重チェック対応リスト
			List<string> lstCheckedPair = new List<string>();	//チェック済の組み合わせリスト
			List<string> lstArrayNGtext =  new List<string>();	//NG対象リスト
			
			#region サポート言語
			// Only lines whose text starts with one of these prefixes right after the line-number
			// tag take part in the key comparison.
			lstLangID.Add("English=");
			lstLangID.Add("Japanese=");
			lstLangID.Add("Dutch=");
			lstLangID.Add("Italian=");
			lstLangID.Add("German=");
			lstLangID.Add("French=");
			lstLangID.Add("Spanish=");
			lstLangID.Add("Russian=");
			lstLangID.Add("Portuguese=");
			lstLangID.Add("Korean=");
			lstLangID.Add("Chinese-Traditional=");
			lstLangID.Add("Chinese-Simplified=");
			lstLangID.Add("Thai=");
			lstLangID.Add("Vietnamese=");
			lstLangID.Add("Arabic=");
			lstLangID.Add("Turkish=");
			#endregion

			#region 対象外文字を取得
			// First pass: each ;@DEFINE ... ;@ENDDEFINE block is stored whole, with its inner
			// lines tagged by line number, so it can be inserted wherever it is referenced.
			using (System.IO.StringReader sr = new System.IO.StringReader(locSource)) {
				string tmp = string.Empty;
				bool inflag = false;
				int linecnt = 0;
				while (sr.Peek() > -1) {
					linecnt++;
					string retVal_loc = sr.ReadLine();
					if(retVal_loc.StartsWith(";@DEFINE")) {
						inflag=true;
						tmp+=retVal_loc+"\r\n";
					}
					else if(retVal_loc.StartsWith(";@ENDDEFINE")) {
						tmp+=retVal_loc+"\r\n";
						inflag=false;
						lstArrayNGtext.Add(tmp);
						tmp=string.Empty;
					}
					else if (inflag) {
						tmp+=linecnt+"行目:"+retVal_loc+"\r\n";
					}
				}
			}
			#endregion
			
			#region チェック文字列を抽出
			string sourcestr = string.Empty;
			using (System.IO.StringReader sr = new System.IO.StringReader(locSource)) {
				int linecnt = 0;
				while (sr.Peek() > -1) {
					linecnt++;
					string addline = sr.ReadLine();
					
					//余計なラインは除外
					//@DEFINE
					if(addline.StartsWith(";@DEFINE")
					   //@ENDDEFINE
					   || addline.StartsWith(";@ENDDEFINE")) continue;
					//@START
					if(addline.StartsWith(";@START")) sourcestr += addline+"\r\n";
					//@END
					else if(addline.StartsWith(";@END")) sourcestr += addline+"\r\n";
					//@FORM
					else if(addline.StartsWith(";@FORM")) sourcestr += addline+"\r\n";
					//@DEFINEクラス内から文字列を抜き出し
					else if(addline.StartsWith(";@")) {
						// Any other ;@name line is replaced by the inner lines of every stored
						// block whose header starts with ";@DEFINE:" plus that name; for example,
						// ;@Common pulls in the lines of ;@DEFINE:Common.
						string buff_ngtoken = addline.Substring(addline.IndexOf("@")+1);
						foreach(string s in lstArrayNGtext) {
							if(s.StartsWith(";@DEFINE:"+buff_ngtoken)) {
								using( System.IO.StringReader sr_ng = new System.IO.StringReader(s)) {
									while (sr_ng.Peek() > -1) {
										string loc_ng = sr_ng.ReadLine();
										if(!loc_ng.StartsWith(";@")) {
											sourcestr += loc_ng + "\r\n";
										}
									}
								}
							}
						}
						continue;
					}
					else if(addline.StartsWith(";")) continue;
					else if (addline == string.Empty) continue;
					
					// Ordinary lines get the "N行目:" tag here; the check below relies on it to find
					// a language prefix right after the tag.
					sourcestr += linecnt.ToString()+"行目:"+addline+"\r\n";
				}
			}
			#endregion

			#region チェック
			//チェック/@FORMの文字列をチェック
			bool analysisCheck = false;
			// Third pass: ;@FORM writes a heading, ;@START begins collecting lines, and ;@END
			// checks the collected lines and reports either the clashes or the OK text for that
			// section.
			using (System.IO.StringReader sr = new System.IO.StringReader(sourcestr)) {
				while (sr.Peek() > -1) {
					string srcdata = sr.ReadLine();
					//formタグ
					if(srcdata.StartsWith(";@FORM"))
					{
						retVal+="\r\n**********************************************************\r\n";
						retVal += srcdata.Replace(";@FORM ","")+"\r\n";
						retVal+="**********************************************************\r\n\r\n";

					}
					//analysisタグから文字列解析開始
					else if(srcdata.StartsWith(";@START"))
					{
						analysisCheck = true;
						continue;
					}
					//analysisタグ終了
					else if(srcdata.StartsWith(";@END"))
					{
						bool beforecheckflag = false;
						//重複チェック
						if(lstOutput.Count > 0) {
							// Lines are compared only within one language. For each prefix, the
							// candidates are that language's lines that have a '&' before their
							// last character.
							foreach(string langID in lstLangID) {
								//一つのフォーム内で文字列の重複チェック
								foreach( string doublecheck in lstOutput) {
									if(doublecheck.Contains("行目:"+langID)) {
										// A line ending with its first '&' has no access key; the
										// ampersand check reports it.
										if(doublecheck.Contains("&") && doublecheck.IndexOf("&") < doublecheck.Length-1) {
											lstDoubleQueryCheck.Add(doublecheck);
										}
									}
								}
								foreach( string doublecheckOne in lstDoubleQueryCheck) {
									
									string tmp = string.Empty;
									string basetext = string.Empty;
									string hittext = string.Empty;
									//検索
									foreach( string doublecheckTwo in lstDoubleQueryCheck) {
										bool ngflag = false;
										//同一文字列はスキップ
										if(doublecheckOne == doublecheckTwo) continue;
										
										//キーを取得
										string tmpKeyOne = doublecheckOne.Substring(doublecheckOne.IndexOf("&")+1,1);						
										//キーを取得
										string tmpKeyTwo = doublecheckTwo.Substring(doublecheckTwo.IndexOf("&")+1,1);						
										// The key is the single character after the first '&'.
										// hittext gathers the keys of the other lines, each once,
										// and a key drops out when it is reported as a clash, so
										// the message lists the keys already taken.
										hittext += hittext.Contains(tmpKeyTwo) ? string.Empty : "&"+tmpKeyTwo+" ";
										
										//チェック済の組み合わせはチェック対象外とする
										foreach( string s in lstCheckedPair ) {
											// Each reported pair is stored in both orders, so it
											// is not reported again when the outer loop reaches
											// its second line.
											if(doublecheckOne+"\r\n"+doublecheckTwo == s) {
												ngflag=true;
											}
										}
										if(ngflag) {
											//対象外のため無視
											ngflag=false;
											continue;
										}
										//比較
										if(string.Compare(tmpKeyOne,tmpKeyTwo,true) == 0) {
											// Keys are compared ignoring case, so &O and &o clash.
											// If one line clashes with several others, tmp and
											// basetext keep only the last pair found.
											tmp="以下の翻訳文のアクセスキー &"+tmpKeyOne+" が重複しています。"+" &"+tmpKeyOne+" 以外に変更してください\r\n";
											basetext = " => "+doublecheckOne+"\r\n => "+doublecheckTwo+"\r\n\r\n";
											//1度チェックされたアクセスキーは重複してメッセージを通知しないようにする
											hittext = hittext.Replace("&"+tmpKeyTwo+" ","");
											lstCheckedPair.Add(doublecheckOne+"\r\n"+doublecheckTwo);
											lstCheckedPair.Add(doublecheckTwo+"\r\n"+doublecheckOne);
										}
									}
									if(!string.IsNullOrEmpty(tmp)) {
										retVal+=tmp;
										retVal += "ただし "+hittext +"はすでに使用されています。\r\n";
										retVal+=basetext;
										beforecheckflag = true;
									}
								}
								// The candidate list is emptied for each language and lstOutput
								// after each section, but lstCheckedPair lasts for the whole
								// report.
								lstDoubleQueryCheck.Clear();
							}
						}
						if(beforecheckflag==false) {
							retVal+="チェックOK!\r\n";
						}
						analysisCheck = false;
						lstOutput.Clear();
					}
					else if(analysisCheck && srcdata.StartsWith(";") == false && srcdata != string.Empty) {
						lstOutput.Add(srcdata);
					}
				}
			}
			#endregion
			return retVal;
		}
	}
}
