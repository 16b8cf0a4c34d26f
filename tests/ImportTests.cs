/*
 * Tests the Import button end to end. Answering fills in the Open dialog and, for a .pfx, the
 * password dialog, and records every message box. Each test then checks the machine Root store and
 * which row is selected. In finally, each test removes the certificate from the store and closes
 * the form, so that runs do not affect each other.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Xunit;

namespace CertImportTool.Tests
{
	public class ImportTests
	{
		/// <summary>
		/// The first test expects valid.pfx to import this same thumbprint, so valid.cer and
		/// valid.pfx must hold the same certificate.
		/// </summary>
		static readonly string ValidThumbprint = new X509Certificate2(Ui.Data("valid.cer")).Thumbprint;

		static List<string> Import(CertificateStoreForm form, params Action<Form>[] answers)
		{
			// The answers are applied in order to the dialogs the click opens. A dialog left
			// without an answer is closed.
			return Ui.Answering(() => Ui.Find<Button>(form, "Import_button").PerformClick(), answers);
		}

		static string SelectedThumbprint(CertificateStoreForm form)
		{
			ListView list = Ui.List(form);
			// SubItem 3 is the thumbprint column. The result is null unless exactly one row is
			// selected.
			return list.SelectedItems.Count == 1 ? list.SelectedItems[0].SubItems[3].Text : null;
		}

		// The .cer is imported as it is; the .pfx goes through the password dialog.
		[Theory]
		[InlineData("valid.cer", null)]
		[InlineData("valid.pfx", "secret")]
		public void ImportAddsTheCertificateListsAndSelectsIt(string file, string password)
		{
			CertificateStoreForm form = Ui.ShowMainWindow();
			try {
				Action<Form> open = Ui.Open(Ui.Data(file));
				List<string> messages = password == null ? Import(form, open) : Import(form, open, Ui.Password(password));
				Assert.Empty(messages);
				Assert.True(Ui.InStore(ValidThumbprint));
				Assert.Equal(ValidThumbprint, SelectedThumbprint(form));
			} finally {
				Ui.RemoveFromStore(ValidThumbprint);
				form.Close();
			}
		}

		// password null: the password dialog is cancelled. warning null: any text.
		[Theory]
		[InlineData("valid.pfx", "wrong", 1, null)]
		[InlineData("valid.pfx", null, 0, null)]
		[InlineData("expired.pfx", "secret", 1, "This certificate has either expired or has not yet become valid.")]
		public void PfxThatIsRefusedAddsNothing(string file, string password, int warnings, string warning)
		{
			// The thumbprint is always read with "secret", whatever password the test types, so
			// every data file must open with that password.
			string thumbprint = new X509Certificate2(Ui.Data(file), "secret").Thumbprint;
			CertificateStoreForm form = Ui.ShowMainWindow();
			try {
				// A null password means Cancel, which the data rows pair with zero warnings.
				List<string> messages = Import(form, Ui.Open(Ui.Data(file)), password == null ? Ui.Cancel : Ui.Password(password));
				Assert.Equal(warnings, messages.Count);
				if (warning != null) Assert.Equal(warning, messages[0]);
				Assert.False(Ui.InStore(thumbprint));
			} finally {
				// The removal runs even though nothing should have been added, so that a wrongly
				// imported certificate does not stay in the store.
				Ui.RemoveFromStore(thumbprint);
				form.Close();
			}
		}
	}
}
