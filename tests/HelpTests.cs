/*
 * Tests the main window's help button without a real viewer. ClickHelp points MONO_HELP_VIEWER at
 * a throwaway shell script that writes the path it receives to a file. It clicks help, collects
 * any message boxes, and then reads that file back. The tests check that both English and Japanese
 * cultures open the English help file, and that a missing help file gives a warning and starts no
 * viewer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CertImportTool.Tests
{
	public class HelpTests
	{
		static readonly string ExeDir = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// Clicks the help button with MONO_HELP_VIEWER set to a script that writes its argument
		/// down, and gives the warnings shown and what the viewer was given, or null.
		/// </summary>
		static string ClickHelp(string culture, out List<string> messages)
		{
			// A fresh random folder for each call means a file left over from an earlier run
			// cannot be read as this click's result.
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string viewer = Path.Combine(dir, "viewer");
			string argument = Path.Combine(dir, "argument");
			// The script writes to a .part file and then renames it, so the polling below never
			// reads a half-written path.
			File.WriteAllText(viewer, "#!/bin/sh\nprintf '%s' \"$1\" > " + argument + ".part && mv " + argument + ".part " + argument + "\n");
			Process.Start("chmod", "+x " + viewer).WaitForExit();
			// This sets the variable for the whole process, and it stays set after the call
			// returns.
			Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
			using (Ui.Culture(culture)) {
				using (Form form = Ui.ShowMainWindow()) {
					messages = Ui.Answering(() => Ui.Raise(form, "OnHelpButtonClicked", new CancelEventArgs()));
				}
			}
			// The viewer runs as a separate process, so the check waits up to 50 × 100 ms = 5 s
			// for its output.
			for (int i = 0; i < 50 && !File.Exists(argument); i++) Thread.Sleep(100);
			return File.Exists(argument) ? File.ReadAllText(argument) : null;
		}

		[Theory]
		[InlineData("en-US")]
		[InlineData("ja-JP")]	// no Japanese help file: the English one opens
		public void HelpButtonOpensTheEnglishHelpFile(string culture)
		{
			List<string> messages;
			string opened = ClickHelp(culture, out messages);
			Assert.Empty(messages);
			Assert.Equal(Path.Combine(ExeDir, "S2FTP_EN.chm"), opened);
		}

		[Fact]
		public void WithoutAHelpFileAWarningTellsSoAndNoViewerStarts()
		{
			string help = Path.Combine(ExeDir, "S2FTP_EN.chm");
			// The help file is moved away and put back in finally, so other tests still find it
			// even if this one fails.
			File.Move(help, help + ".away");
			try {
				List<string> messages;
				Assert.Null(ClickHelp("en-US", out messages));
				Assert.Equal(new[] { "There is no help file. Install the software again." }, messages);
			} finally {
				File.Move(help + ".away", help);
			}
		}
	}
}
