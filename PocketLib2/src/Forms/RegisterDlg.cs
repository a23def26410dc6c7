/*
 * Collects a registration code for a profile and shows the profile's registered name above the
 * entry box. After the dialog closes with OK, the caller reads the typed text through RegCode. The
 * soft input panel is enabled at creation and switched off on OK or on closing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using PocketLib2.Localization;
using PocketLib2.User;

namespace PocketLib2.Forms {
	public class RegisterDlg<T> : Form where T : ProfileOptions {
		IContainer components;
		MainMenu mainMenu1;
		MenuItem miOK;
		MenuItem miCancel;
		Label lName;
		TextBox tbCode;
		Microsoft.WindowsCE.Forms.InputPanel inputPanel1;

		public RegisterDlg(Profile<T> profile) {
			InitializeComponent();

			if (profile != null) {
				Locale locale = profile.Locale;
				if (locale != null) {
					FormLocalizator.LocalizeForm(this, locale);
				}
				
				// An empty or null registered name falls back to the same placeholder set at
				// design time.
				lName.Text = !string.IsNullOrEmpty(profile.RegisteredName) ? profile.RegisteredName : "???";
			}
		}

		public string RegCode {
			get { return tbCode.Text; }
		}
		
		void miCancel_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
		}

		void miOK_Click(object sender, EventArgs e) {
			// The input panel is turned off before the result closes the form, and Closing repeats
			// this for other ways of closing.
			inputPanel1.Enabled = false;
			DialogResult = DialogResult.OK;
		}

		private void RegisterDlg_Closing(object sender, CancelEventArgs e) {
				inputPanel1.Enabled = false;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			mainMenu1 = new MainMenu();
			miOK = new MenuItem();
			miCancel = new MenuItem();
			lName = new Label();
			tbCode = new TextBox();
			inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			SuspendLayout();

			mainMenu1.MenuItems.Add(miOK);
			mainMenu1.MenuItems.Add(miCancel);

			miOK.Text = "OK";
			miOK.Click += new EventHandler(miOK_Click);

			miCancel.Text = "Cancel";
			miCancel.Click += new EventHandler(miCancel_Click);

			lName.Font = new Font("Tahoma", 12F, FontStyle.Bold);
			lName.Location = new Point(3, 12);
			lName.Name = "lName";
			lName.Size = new Size(234, 22);
			lName.Text = "???";

			tbCode.Font = new Font("Tahoma", 12F, FontStyle.Bold);
			tbCode.Location = new Point(3, 37);
			tbCode.Name = "tbCode";
			tbCode.Size = new Size(234, 26);
			tbCode.TabIndex = 1;

			inputPanel1.Enabled = true;

			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			AutoScroll = true;
			BackColor = Color.ForestGreen;
			ClientSize = new Size(240, 268);
			Controls.Add(tbCode);
			Controls.Add(lName);
			Menu = mainMenu1;
			Name = "RegisterDlg";
			Text = "Register";
			Closing += new CancelEventHandler(RegisterDlg_Closing);
			ResumeLayout(false);
		}
	}
}
