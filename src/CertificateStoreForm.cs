/*
 * Shows the time-valid certificates of the local machine's trusted root store in a four-column
 * list, lets the user sort it by clicking a column header, and imports .pfx, .cer or .crt files
 * into that same store. The constructor loads the translation table through TorvidexLocalize
 * first, and only then sets the font and every caption, because both are read through Loc. The
 * Load handler fills the list once. After an import the list is cleared and refilled, and the new
 * certificate's row is found by the thumbprint in its fourth column. Every handler catches its
 * exceptions and shows them in a warning box titled with the translated form caption.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace CertImportTool
{
	/// <summary>
	/// 証明書ストア表示フォーム
	/// </summary>
	public class CertificateStoreForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created once in the constructor and reused on every header click; its ColumnModes array
		/// is indexed by column number.
		/// </summary>
		private ListViewItemComparer listViewItemSorter;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button Import_button;
		private System.Windows.Forms.Button Close_button;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Creates an instance of the <see cref="CertificateStoreForm"/> class.
		/// </summary>
		public CertificateStoreForm()
		{
			// A failure here, such as an unreadable translation file or a font size that is not a
			// number, is shown in a message box. The form still opens with whatever captions were
			// set up to that point.
			try {
				//
				// Windows フォーム デザイナ サポートに必須です。
				//
				InitializeComponent();
				#region 多言語化対応処理
				//プロセスのカレントスレッドに関連付けられたCultureInfoを取得する
				System.Globalization.CultureInfo ci =System.Threading.Thread.CurrentThread.CurrentCulture;
				// 規定のカルチャの LocaleID 値を取得する
				int lcid = TorvidexLocalize.GetStandardLCID(ci.LCID);
				// 取得した LCID 値で多言語化の初期化
				TorvidexLocalize.Instance.SetLocaleID(lcid);
				// 実行ファイルのディレクトリ
				string exeName = System.Reflection.Assembly.GetExecutingAssembly().Location;
				string exePath = Path.GetDirectoryName(exeName);
				// Path.GetDirectoryName drops the trailing separator except for a drive root, so
				// one is added only when it is missing, before the file name is appended.
				if(!exePath.EndsWith(@"\"))
				{
					exePath += @"\";
				}
				// 多言語化対応の翻訳テキストファイル PluginForFTP.loc のパス
				string locFilePath = exePath + "PluginForFTP.loc";
				// 多言語化対応の翻訳テキストファイルが存在する場合、多言語化対応の初期化
				if(File.Exists(locFilePath)) {
					// 多言語化対応のテキストを追加する
					TorvidexLocalize.Instance.AddLocalizeSrc(locFilePath);
				}
				// FontStyle and FontSize read a translated entry, so this line must run after the
				// translation file is loaded; a size that is not an integer makes int.Parse throw
				// into the catch below.
				this.Font = new Font(TorvidexLocalize.FontStyle, TorvidexLocalize.FontSize);
				// Only Arabic switches the form to right-to-left; the language comparison ignores
				// case.
				if(String.Compare(ci.TwoLetterISOLanguageName,"ar",true) == 0) 
				{
					//このフォームで使用されている文字のベースに右から左に表示する
					this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
					//すべての子コントロールの右から左に対応するオブジェクトを配置するには
					this.RightToLeftLayout =true;
				}
				#endregion
				#region メッセージの翻訳
				// Loc returns its argument unchanged when no entry is found, so without a
				// translation file the English texts passed here become the captions.
				this.Text = TorvidexLocalize.Instance.Loc("Certificate setting");
				label1.Text = TorvidexLocalize.Instance.Loc("Trusted Root Certification Authorities:");
				Import_button.Text = TorvidexLocalize.Instance.Loc("&Import...");
				Close_button.Text = TorvidexLocalize.Instance.Loc("&Close");
				listView1.Columns[0].Text = TorvidexLocalize.Instance.Loc("Issued To");
				listView1.Columns[1].Text = TorvidexLocalize.Instance.Loc("Issued By");
				listView1.Columns[2].Text = TorvidexLocalize.Instance.Loc("Expiration Date");
				listView1.Columns[3].Text = TorvidexLocalize.Instance.Loc("Thumbprint");
				#endregion
				#region 一覧ソートの初期化処理
				// The modes are matched to columns by index in header order: the two name columns
				// as strings, the expiration date as DateTime, and the thumbprint as a string.
				this.listViewItemSorter = new ListViewItemComparer();
				this.listViewItemSorter.ColumnModes =
					new ListViewItemComparer.ComparerMode[]
					{ListViewItemComparer.ComparerMode.String,
					 ListViewItemComparer.ComparerMode.String,
					 ListViewItemComparer.ComparerMode.DateTime,
					 ListViewItemComparer.ComparerMode.String
					};
				#endregion
			} catch (Exception err) {
				MessageBox.Show(err.Message, TorvidexLocalize.Instance.Loc("Certificate setting"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		
		#region CertificateStoreForm イベント
		
		private void CertificateStoreForm_Load(object sender, EventArgs e)
		{
			ShowCertificatesToList();
		}
		
		private void Close_button_Click(object sender, EventArgs e)
		{
			Close();
		}
		
		#endregion

		#region CertificateStoreForm プライベートメソッド
		/// <summary>
		/// 証明書情報を一覧に表示します。
		/// </summary>
		private void ShowCertificatesToList()
		{
			try {
				// Root 証明書ストアを取得する
				X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
				// OpenExistingOnly makes Open fail instead of creating the store when it does not
				// exist.
				store.Open(OpenFlags.OpenExistingOnly);
				// Local Machine の Root 証明書ストアから有効なものを取得する
				X509Certificate2Collection certificatesAll = store.Certificates;
				// FindByTimeValid with DateTime.Now keeps only certificates whose validity period
				// contains the current moment. Passing false means no chain or revocation check is
				// made, so expired or not-yet-valid roots are simply left out of the list.
				X509Certificate2Collection certificates = certificatesAll.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
				// Rows are appended to whatever the list already holds, so any caller that refills
				// it clears it first.
				foreach (X509Certificate2 cert in certificates) {
					string issuedToName = cert.GetNameInfo(X509NameType.SimpleName, false);
					string issuedByName = cert.GetNameInfo(X509NameType.SimpleName, true);
					string thumbprint = cert.Thumbprint;
					string expirationDate = cert.GetExpirationDateString();
					// The array order must match the column headers; Import_button_Click reads the
					// thumbprint back from index 3.
					string[] listViewItems = {issuedToName, issuedByName, expirationDate, thumbprint};
					this.listView1.Items.Add(new ListViewItem(listViewItems));
					// Releases the certificate's resources once its texts have been copied into
					// the row.
					cert.Reset();
				}
				store.Close();
			} catch (Exception err) {
				MessageBox.Show(err.Message, TorvidexLocalize.Instance.Loc("Certificate setting"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		
		#endregion

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit dispose, while the base form
			// always receives the call.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.Import_button = new System.Windows.Forms.Button();
            this.Close_button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(266, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Certificate stored to an Personal (local computer)";
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(17, 27);
            this.listView1.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(755, 375);
            this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Issued To";
            this.columnHeader1.Width = 200;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Issued By";
            this.columnHeader2.Width = 200;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Expiration Date";
            this.columnHeader3.Width = 120;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Thumbprint";
            this.columnHeader4.Width = 270;
            // 
            // Import_button
            // 
            this.Import_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Import_button.Location = new System.Drawing.Point(554, 416);
            this.Import_button.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.Import_button.Name = "Import_button";
            this.Import_button.Size = new System.Drawing.Size(106, 33);
            this.Import_button.TabIndex = 2;
            this.Import_button.Text = "&Import...";
            this.Import_button.UseVisualStyleBackColor = true;
            this.Import_button.Click += new System.EventHandler(this.Import_button_Click);
            // 
            // Close_button
            // 
            this.Close_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Close_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close_button.Location = new System.Drawing.Point(666, 416);
            this.Close_button.Name = "Close_button";
            this.Close_button.Size = new System.Drawing.Size(106, 33);
            this.Close_button.TabIndex = 3;
            this.Close_button.Text = "&Close";
            this.Close_button.UseVisualStyleBackColor = true;
            this.Close_button.Click += new System.EventHandler(this.Close_button_Click);
            // 
            // CertificateStoreForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 461);
            this.Controls.Add(this.Close_button);
            this.Controls.Add(this.Import_button);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 300);
            this.Name = "CertificateStoreForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Certificate setting";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.CertificateStoreForm_HelpButtonClicked);
            this.Load += new System.EventHandler(this.CertificateStoreForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void listView1_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			try {
				// リストビュー項目ソーターの列を設定
				listViewItemSorter.Column = e.Column;
				// 項目をソートします。
				listView1.ListViewItemSorter = listViewItemSorter;
				// The sorter is attached only for this one Sort call and detached right after.
				// SetSortIcons then marks the headers, and the column it was given is the clicked
				// header's index, 0 to 3.
				listView1.Sort();
				// ソーターを解除し、ソートアイコンを設定します。
				listView1.ListViewItemSorter = null;
				listViewItemSorter.SetSortIcons(listView1);
			} catch (Exception err) {
				MessageBox.Show(err.Message, TorvidexLocalize.Instance.Loc("Certificate setting"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void Import_button_Click(object sender, EventArgs e)
		{
			try {
				// Both dialogs are disposed when the method leaves their block.
				using OpenFileDialog ofd = new OpenFileDialog();			
				// Three pairs of display text and pattern; only the display texts are translated.
				ofd.Filter = string.Format("{0}(*.pfx;)|*.pfx;|{1}(*.cer;*.crt)|*.cer;*.crt|{2}(*.*)|*.*",
					TorvidexLocalize.Instance.Loc("Personal Information Exchange"),
					TorvidexLocalize.Instance.Loc("X.509 Certificate"),
					TorvidexLocalize.Instance.Loc("All Files"));
				ofd.FilterIndex = 0;
				ofd.RestoreDirectory = true;
				if (ofd.ShowDialog() == DialogResult.OK) {
					string thumbprint = "";
					// The extension test ignores case, so .PFX also takes the password path. Every
					// other extension, including files picked under All Files, is loaded as a
					// plain certificate.
					if (Path.GetExtension(ofd.FileName).ToLowerInvariant() == ".pfx") {
						using PasswordforPFXDialog dlg = new PasswordforPFXDialog();
						if (dlg.ShowDialog() != DialogResult.OK) {
							// Cancelling the password dialog ends the import with nothing added.
							return;
						}
						string password = dlg.Password;
						X509Certificate2Collection pfxCollection = new X509Certificate2Collection();
						// PersistKeySet keeps any private keys from the file after these objects
						// are gone; a wrong password makes Import throw into the catch.
						pfxCollection.Import(ofd.FileName, password, X509KeyStorageFlags.PersistKeySet);
						X509Certificate2Collection pfxValidCollection = pfxCollection.Find(
							X509FindType.FindByTimeValid,
							DateTime.Now,
							false);
						// The file is rejected only when none of its certificates is inside its
						// validity period. If at least one is, the loop below still adds every
						// certificate in the file, valid or not.
						if ( pfxValidCollection.Count == 0 ) {
							throw new Exception( "This certificate has either expired or has not yet become valid.");
						}
						foreach (X509Certificate2 pfxOne in pfxCollection) {
							// The store is opened and closed for each certificate. Writing to the
							// local machine root store normally needs administrator rights, and a
							// refusal surfaces as an exception shown by the catch.
							X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
							store.Open(OpenFlags.ReadWrite);
							store.Add(pfxOne);
							store.Close();
							// After the loop this holds the last certificate in the file, and that
							// is the row selected afterwards.
							thumbprint = pfxOne.Thumbprint;
						}
					} else {
						// The constructor reads the file and throws if its contents are not a
						// certificate.
						X509Certificate2 cert = new X509Certificate2(ofd.FileName);
						X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
						store.Open(OpenFlags.ReadWrite);
						store.Add(cert);
						store.Close();
						thumbprint = cert.Thumbprint;
					}
					// The list is cleared before refilling because ShowCertificatesToList only
					// appends.
					listView1.Items.Clear();
					ShowCertificatesToList();
					
					// Looks for the row whose fourth column equals the imported thumbprint. A
					// certificate outside its validity period is not listed, so in that case
					// nothing is selected.
					for (int i = 0; i < listView1.Items.Count; i++) {
						ListViewItem tmpItem = listView1.Items[i];
						string tmpText = tmpItem.SubItems[3].Text;
						if (thumbprint == tmpText) {
							tmpItem.Selected = true;
							// Moves focus to the list so the selected row shows highlighted.
							listView1.Select();
							break;
						}
					}
					
				}
			} catch (Exception err) {
				MessageBox.Show(err.Message, TorvidexLocalize.Instance.Loc("Certificate setting"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void CertificateStoreForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try {
				// Cancelling the event stops the form's default context-help mode and opens the
				// help file instead; a missing file raises NotHelpFileException, which is shown
				// below.
				e.Cancel = true;
				TorvidexHelp help = new TorvidexHelp();
				help.ShowHelp(this);
			} catch (Exception err) {
				MessageBox.Show(err.Message, TorvidexLocalize.Instance.Loc("Certificate setting"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
