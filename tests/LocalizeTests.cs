/*
 * Tests TorvidexLocalize. They check the shipped translations in the main window and the password
 * dialog, right-to-left layout for Arabic, language-file parsing, font selection, LCID mapping,
 * and the three language-file checks. Load writes the text to a temp file, adds it as a source,
 * selects an LCID, and returns the shared Instance. Every test therefore works on the same
 * singleton.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CertImportTool.Tests
{
	public class LocalizeTests
	{
		static TorvidexLocalize Load(string text, int lcid)
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, text);
			TorvidexLocalize.Instance.AddLocalizeSrc(path);
			TorvidexLocalize.Instance.SetLocaleID(lcid);
			// The file is deleted before any lookup, so these tests expect its content to have
			// been read during loading.
			File.Delete(path);
			return TorvidexLocalize.Instance;
		}

		[Fact]
		public void MainWindowShowsTheShippedJapaneseAndArabicRightToLeft()
		{
			using (Ui.Culture("ja-JP")) {
				using (Form form = Ui.ShowMainWindow()) {
					Assert.Equal("証明書の設定", form.Text);
					Assert.Equal("信頼されたルート証明機関:", Ui.Find<Label>(form, "label1").Text);
					Assert.Equal("インポート(&I)...", Ui.Find<Button>(form, "Import_button").Text);
					Assert.Equal("閉じる(&C)", Ui.Find<Button>(form, "Close_button").Text);
					Assert.Equal(new[] { "発行先", "発行者", "有効期限", "拇印" }, Ui.List(form).Columns.Cast<ColumnHeader>().Select(column => column.Text));
					Assert.Equal("個人情報交換のパスワード", new PasswordforPFXDialog().Text);
					// Japanese keeps left-to-right. Only the Arabic culture below turns on both
					// RightToLeft and RightToLeftLayout.
					Assert.Equal(RightToLeft.No, form.RightToLeft);
				}
			}
			using (Ui.Culture("ar-SA")) {
				using (Form form = Ui.ShowMainWindow()) {
					Assert.Equal(RightToLeft.Yes, form.RightToLeft);
					Assert.True(form.RightToLeftLayout);
				}
			}
		}

		[Fact]
		public void ShippedLanguageFilePassesTheThreeChecks()
		{
			TorvidexLocalize loc = TorvidexLocalize.Instance;
			loc.AddLocalizeSrc(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginForFTP.loc"));
			// The duplicate check reports nothing as an empty string, while the ampersand check
			// reports success with a fixed OK line.
			Assert.Equal("", loc.LocFileDuplicateCheck());
			Assert.Equal("チェックOK!", loc.LocFileAmpersandCheck());
			string accessKeys = loc.LocFileDialogAccessKeyCheck();
			// Report lines end in CRLF, so splitting on '\n' leaves a trailing '\r'. The shipped
			// file has exactly two sections that pass.
			Assert.Equal(2, accessKeys.Split('\n').Count(line => line == "チェックOK!\r"));
			Assert.DoesNotContain("重複", accessKeys);
		}

		[Fact]
		public void HeaderGivesTheKeyAndAnEntryEndsAtItsEmptyLine()
		{
			// The header maps 1041 to the "Japanese" key, and a blank line ends each entry. The
			// "~x" suffix on the first translation is dropped. "Save" has no Japanese line, so its
			// English text comes back. "New~2" is not in the file and comes back without its
			// suffix. LocMultiline translates each CRLF-separated line and joins the results with
			// nothing between them. With 1036, which has no header line, English is returned.
			string text = "1041=Japanese\n\nEnglish=Open\nJapanese=開く~x\n\nEnglish=Save\n\nEnglish=Close\nJapanese=閉じる\n";
			TorvidexLocalize loc = Load(text, 1041);
			Assert.Equal("開く", loc.Loc("Open"));
			Assert.Equal("Save", loc.Loc("Save"));
			Assert.Equal("New", loc.Loc("New~2"));
			Assert.Equal("開く閉じる", loc.LocMultiline("Open\r\nClose"));
			Load(text, 1036);
			Assert.Equal("Open", loc.Loc("Open"));
		}

		[Fact]
		public void FontComesFromTheFileOrTheDefault()
		{
			// "Name/size" sets both font name and size. A Japanese value without "/size" falls
			// back to the English line's font.
			Load("1041=Japanese\n\nEnglish=Segoe UI/9\nJapanese=Meiryo UI/12\n", 1041);
			Assert.Equal("Meiryo UI", TorvidexLocalize.FontStyle);
			Assert.Equal(12, TorvidexLocalize.FontSize);
			Load("1041=Japanese\n\nEnglish=Segoe UI/9\nJapanese=Meiryo UI\n", 1041);
			Assert.Equal("Segoe UI", TorvidexLocalize.FontStyle);
			Assert.Equal(9, TorvidexLocalize.FontSize);
		}

		[Fact]
		public void StandardLCIDMapsRegionalVariantsAndKeepsOthers()
		{
			// Regional variants map to their base language: 2057 becomes 1033 and 3082 becomes
			// 1034. 1041 already is a base LCID and is kept.
			Assert.Equal(1033, TorvidexLocalize.GetStandardLCID(2057));
			Assert.Equal(1034, TorvidexLocalize.GetStandardLCID(3082));
			Assert.Equal(1041, TorvidexLocalize.GetStandardLCID(1041));
		}

		[Fact]
		public void DuplicateCheckReportsARepeatedTranslation()
		{
			// Two English keys with the same Japanese text are reported, and the report contains
			// that text. Distinct translations give "".
			TorvidexLocalize loc = Load("English=Open\nJapanese=開く\n\nEnglish=Open file\nJapanese=開く\n", 1041);
			Assert.Contains("検索ワード:開く", loc.LocFileDuplicateCheck());
			Load("English=Open\nJapanese=開く\n\nEnglish=Open file\nJapanese=ファイルを開く\n", 1041);
			Assert.Equal("", loc.LocFileDuplicateCheck());
		}

		[Fact]
		public void AmpersandCheckReportsAMissingDoubledOrTrailingAmpersand()
		{
			TorvidexLocalize loc = Load("English=&Open\nJapanese=開く\n\n", 1041);
			Assert.Contains("&が含まれていません", loc.LocFileAmpersandCheck());
			Load("English=&Open\nJapanese=開く(&O)(&P)\n\n", 1041);
			Assert.Contains("&が2個", loc.LocFileAmpersandCheck());
			Load("English=&Open\nJapanese=開く&\n\n", 1041);
			Assert.Contains("文末に&", loc.LocFileAmpersandCheck());
			Load("English=&Open\nJapanese=開く(&O)\n\n", 1041);
			Assert.Equal("チェックOK!", loc.LocFileAmpersandCheck());
		}

		[Fact]
		public void AccessKeyCheckReportsTwoLinesOfOneLanguageWithOneKey()
		{
			// ;@FORM, ;@START and ;@END mark the strings of one dialog, and {0} is replaced with
			// the Close translation. &o against &O counts as a duplicate, so keys are compared
			// ignoring case. A trailing & does not count as a key.
			string section = ";@FORM Test\n;@START\nEnglish=&Open\nJapanese=開く(&O)\n\nEnglish=&Close\nJapanese={0}\n\n;@END\n";
			TorvidexLocalize loc = Load(string.Format(section, "閉じる(&o)"), 1041);
			Assert.Contains("アクセスキー &O が重複しています", loc.LocFileDialogAccessKeyCheck());
			Load(string.Format(section, "閉じる(&C)"), 1041);
			Assert.DoesNotContain("重複", loc.LocFileDialogAccessKeyCheck());
			Load(string.Format(section, "閉じる&"), 1041);
			Assert.DoesNotContain("重複", loc.LocFileDialogAccessKeyCheck());
		}
	}
}
