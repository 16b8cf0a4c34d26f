/*
 * A modal dialog that asks for a .pfx password, hides it as it is typed, and returns it through
 * Password. The constructor first builds the designer controls. It then replaces their font with
 * the one from TorvidexLocalize, mirrors the layout for Arabic, and translates the title, label
 * and button texts. The language data must therefore be loaded before the dialog is created. OK
 * and Cancel set DialogResult and are also the Accept and Cancel buttons, so Enter and Esc close
 * the dialog too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CertImportTool
{
	/// <summary>
	/// .pfx ファイルのパスワード入力ダイアログ
	/// </summary>
	public class PasswordforPFXDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox Password_textBox;
		private System.Windows.Forms.Button OK_button;
		private System.Windows.Forms.Button Cancel_button;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 入力されたパスワードを取得します。
		/// </summary>
		public string Password
		{
			// Reads the text box directly, so this is whatever was typed. It is an empty string if
			// nothing was typed.
			get { return Password_textBox.Text; }
		}

		/// <summary>
		/// Creates an instance of the <see cref="PasswordforPFXDialog"/> class.
		/// </summary>
		public PasswordforPFXDialog()
		{
			//
			// Windows フォーム デザイナ サポートに必須です。
			//
			InitializeComponent();
			#region 多言語化対応処理
			// 言語ファイルは CertificateStoreForm が読み込み済み
			this.Font = new Font(TorvidexLocalize.FontStyle, TorvidexLocalize.FontSize);
			// The comparison ignores case and looks only at the two-letter language name. Any
			// Arabic culture, such as ar-SA, turns on right-to-left, and every other culture keeps
			// the designer's left-to-right layout.
			if(String.Compare(System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName,"ar",true) == 0)
			{
				//このフォームで使用されている文字のベースに右から左に表示する
				this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
				//すべての子コントロールの右から左に対応するオブジェクトを配置するには
				this.RightToLeftLayout = true;
			}
			#endregion
			#region メッセージの翻訳
			// Each lookup key is the English text exactly as it appears in the language file,
			// including the & access-key marker in "&Password:".
			this.Text = TorvidexLocalize.Instance.Loc("Password for the Personal Information Exchange");
			label1.Text = TorvidexLocalize.Instance.Loc("&Password:");
			OK_button.Text = TorvidexLocalize.Instance.Loc("OK");
			Cancel_button.Text = TorvidexLocalize.Instance.Loc("Cancel");
			#endregion
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is freed here, and only when disposing is true.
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
            this.Password_textBox = new System.Windows.Forms.TextBox();
            this.OK_button = new System.Windows.Forms.Button();
            this.Cancel_button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Password:";
            // 
            // Password_textBox
            // 
            this.Password_textBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Password_textBox.Location = new System.Drawing.Point(15, 33);
            this.Password_textBox.Name = "Password_textBox";
            this.Password_textBox.PasswordChar = '*';
            this.Password_textBox.Size = new System.Drawing.Size(317, 23);
            this.Password_textBox.TabIndex = 1;
            // 
            // OK_button
            // 
            this.OK_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OK_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK_button.Location = new System.Drawing.Point(145, 72);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new System.Drawing.Size(90, 28);
            this.OK_button.TabIndex = 2;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            // 
            // Cancel_button
            // 
            this.Cancel_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_button.Location = new System.Drawing.Point(242, 72);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new System.Drawing.Size(90, 28);
            this.Cancel_button.TabIndex = 3;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            // 
            // PasswordforPFXDialog
            // 
            this.AcceptButton = this.OK_button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel_button;
            this.ClientSize = new System.Drawing.Size(344, 112);
            this.Controls.Add(this.Cancel_button);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.Password_textBox);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordforPFXDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Password for the Personal Information Exchange";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
