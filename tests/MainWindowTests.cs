/*
 * Tests the main window against the machine's Root store. The first test adds a valid and an
 * expired test certificate, checks that only the valid one is listed with its four column values,
 * and checks that the Close button disposes the form. The second test clicks headers through
 * OnColumnClick and checks the resulting order and arrow marks, as set by the comparer's Column
 * and SetSortIcons logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Xunit;

namespace CertImportTool.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void ListsTheValidCertificatesOfTheRootStoreAndCloses()
		{
			X509Certificate2 valid = new X509Certificate2(Ui.Data("valid.cer"));
			X509Certificate2 expired = new X509Certificate2(Ui.Data("expired.cer"));
			// Writing to the LocalMachine Root store needs rights to change it. The finally block
			// removes both certificates again.
			Ui.AddToStore(valid);
			Ui.AddToStore(expired);
			try {
				CertificateStoreForm form = Ui.ShowMainWindow();
				List<string[]> rows = Ui.List(form).Items.Cast<ListViewItem>()
					.Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray()).ToList();
				// Row layout is: issued to, issued by, expiration, thumbprint. The expiration text
				// is GetExpirationDateString, which the date sort later parses.
				Assert.Contains(new[] { "CertImportTool Test Valid", "CertImportTool Test Valid", valid.GetExpirationDateString(), valid.Thumbprint }, rows);
				Assert.DoesNotContain(rows, row => row[3] == expired.Thumbprint);

				Ui.Find<Button>(form, "Close_button").PerformClick();
				// The form was opened with Show rather than ShowDialog, so closing it also
				// disposes it.
				Assert.True(form.IsDisposed);
			} finally {
				Ui.RemoveFromStore(valid.Thumbprint);
				Ui.RemoveFromStore(expired.Thumbprint);
			}
		}

		[Fact]
		public void HeaderClicksSortExpirationDateByDateBothWays()
		{
			CertificateStoreForm form = Ui.ShowMainWindow();
			try {
				ListView list = Ui.List(form);
				// At least two rows are needed, because one row is in every order and would prove
				// nothing.
				Assert.True(list.Items.Count > 1);
				string header = list.Columns[2].Text;
				// Dates are parsed in the current culture, the same way the comparer parses them
				// in DateTime mode.
				Func<List<DateTime>> readDates = () => list.Items.Cast<ListViewItem>().Select(item => DateTime.Parse(item.SubItems[2].Text)).ToList();

				// The first click on column 2 sorts ascending. The second click on the same column
				// switches to descending.
				Ui.Raise(list, "OnColumnClick", new ColumnClickEventArgs(2));
				List<DateTime> dates = readDates();
				Assert.Equal(dates.OrderBy(date => date), dates);
				Assert.EndsWith("▲", list.Columns[2].Text);

				Ui.Raise(list, "OnColumnClick", new ColumnClickEventArgs(2));
				dates = readDates();
				Assert.Equal(dates.OrderByDescending(date => date), dates);
				Assert.EndsWith("▼", list.Columns[2].Text);

				// Another column sorts ascending, and the mark leaves the old one.
				Ui.Raise(list, "OnColumnClick", new ColumnClickEventArgs(0));
				List<string> names = list.Items.Cast<ListViewItem>().Select(item => item.Text).ToList();
				// Column 0 is compared as text in the current culture, which is what
				// string.Compare in the comparer uses.
				Assert.Equal(names.OrderBy(name => name, StringComparer.CurrentCulture), names);
				Assert.EndsWith("▲", list.Columns[0].Text);
				// Column 2's header is back to the text saved before any click, because its arrow
				// was removed.
				Assert.Equal(header, list.Columns[2].Text);
			} finally {
				form.Close();
			}
		}
	}
}
