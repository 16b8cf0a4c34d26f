using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;

namespace CertImportTool.Tests
{
	/// <summary>
	/// Drives the program's windows as a user would, and puts the machine's Root store back as it was.
	/// </summary>
	static class Ui
	{
		public static string Data(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
		}

		/// <summary>
		/// Sets this thread's culture until the result is disposed.
		/// </summary>
		public static IDisposable Culture(string name)
		{
			return new CultureScope(name);
		}

		sealed class CultureScope : IDisposable
		{
			readonly CultureInfo before = Thread.CurrentThread.CurrentCulture;

			public CultureScope(string name)
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
			}

			public void Dispose()
			{
				Thread.CurrentThread.CurrentCulture = before;
			}
		}

		/// <summary>
		/// Creates the main window as Program does and shows it.
		/// </summary>
		public static CertificateStoreForm ShowMainWindow()
		{
			CertificateStoreForm form = new CertificateStoreForm();
			form.Show();
			Application.DoEvents();
			return form;
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		public static ListView List(Form form)
		{
			return Find<ListView>(form, "listView1");
		}

		/// <summary>
		/// Calls a control's protected On... method, as the control does on a click.
		/// </summary>
		public static void Raise(Control control, string method, EventArgs e)
		{
			control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
		}

		/// <summary>
		/// Runs action, answering each modal dialog that it opens from a Timer on this thread: a
		/// message box is closed and its text returned; any other dialog gets the next answer, or
		/// is closed when none is left.
		/// </summary>
		public static List<string> Answering(Action action, params Action<Form>[] answers)
		{
			List<string> messages = new List<string>();
			int next = 0;
			Form seen = null;
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer()) {
				timer.Interval = 200;
				timer.Tick += delegate {
					Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
					if (dialog == null || dialog == seen) return;
					seen = dialog;
					try {
						if (dialog.GetType().Name == "MessageBoxForm") {
							// Mono draws the text itself and keeps it in this field.
							messages.Add((string)dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog));
							dialog.Close();
						} else if (next < answers.Length) {
							answers[next++](dialog);
						} else {
							dialog.Close();
						}
					} catch (Exception err) {
						messages.Add("answer failed: " + err.Message);
						dialog.Close();
					}
				};
				timer.Start();
				action();
			}
			return messages;
		}

		/// <summary>
		/// Types the path into the Open dialog's file name box and clicks Open.
		/// </summary>
		public static Action<Form> Open(string path)
		{
			return dialog => {
				List<Control> all = Descendants(dialog).ToList();
				all.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				all.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
			};
		}

		/// <summary>
		/// Types the password into the password dialog and confirms it.
		/// </summary>
		public static Action<Form> Password(string password)
		{
			return dialog => {
				Find<TextBox>((PasswordforPFXDialog)dialog, "Password_textBox").Text = password;
				((Button)dialog.AcceptButton).PerformClick();
			};
		}

		public static readonly Action<Form> Cancel = dialog => ((Button)((PasswordforPFXDialog)dialog).CancelButton).PerformClick();

		static IEnumerable<Control> Descendants(Control parent)
		{
			foreach (Control child in parent.Controls) {
				yield return child;
				foreach (Control grandchild in Descendants(child)) yield return grandchild;
			}
		}

		public static bool InStore(string thumbprint)
		{
			X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadOnly);
			bool found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false).Count > 0;
			store.Close();
			return found;
		}

		public static void AddToStore(X509Certificate2 cert)
		{
			X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadWrite);
			store.Add(cert);
			store.Close();
		}

		public static void RemoveFromStore(string thumbprint)
		{
			X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadWrite);
			foreach (X509Certificate2 cert in store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false)) {
				store.Remove(cert);
			}
			store.Close();
		}
	}
}
