/*
 * Shows an about dialog with the given name and version, plus a registration area driven by the
 * profile. When a profile is given, the form is localized and checkRPN sets up the registration
 * display. The Register menu opens RegisterDlg, stores the entered code in the profile and checks
 * again. The logo is loaded on the first paint.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;

using PocketLib2.Localization;

namespace PocketLib2.Forms {
	public class AboutDlg<T> : Form where T : User.ProfileOptions {
		readonly User.Profile<T> profile;
		bool initialized;

		IContainer components;
		MainMenu mainMenu;
		MenuItem miOK;
		Label lName;
		Label lVersion;
		PictureBox pictureBox;
		Label lRegisteredName;
		Label lRegisteredTo;
		MenuItem miRegister;

		public AboutDlg(User.Profile<T> profile, string name, string version) {
			this.profile = profile;

			InitializeComponent();

			lName.Text = name;
			lVersion.Text = version;

			if (profile != null) {
				Locale locale = profile.Locale;
				if (locale != null) {
					FormLocalizator.LocalizeForm(this, locale);
					// The name label turns red only when a locale is present, and stays red unless
					// checkRPN succeeds.
					lRegisteredName.ForeColor = Color.Red;
				}
				
				checkRPN();
			}
		}

		void checkRPN() {
			// On success the registered name replaces the placeholder, Register is disabled and
			// the profile is saved so the accepted code persists.
			if (profile.CheckRPN()) {
				lRegisteredName.Text = profile.RegisteredName;
				lRegisteredName.ForeColor = Color.Black;
				miRegister.Enabled = false;

				profile.Save();
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			// You must override the OnPaint method and execute your code during the
			// first form paint event once the AutoScrollPosition has been set.

			if (!initialized) {
				// The resource suffix follows the current scale height: 192, twice the 96 design
				// value, picks VGA, and any other value picks QVGA.
				Image i = new Bitmap(Assembly.GetExecutingAssembly().
					GetManifestResourceStream(string.Format("PocketLib2.Images.CyteVan_{0}.png", CurrentAutoScaleDimensions.Height == 192 ? "VGA" : "QVGA")));

				pictureBox.Image = i;
				pictureBox.Height = i.Height;

				initialized = true;
			}

			base.OnPaint(e);
		}

		void miOK_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.OK;
		}

		void miRegister_Click(object sender, EventArgs e) {
			using (RegisterDlg<T> dlg = new RegisterDlg<T>(profile)) {
				if (dlg.ShowDialog() == DialogResult.OK) {
					// The code is stored only on OK, so Cancel leaves the profile unchanged.
					profile.RegisteredCode = dlg.RegCode;
					checkRPN();
				}
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			mainMenu = new MainMenu();
			miOK = new MenuItem();
			miRegister = new MenuItem();
			lName = new Label();
			lVersion = new Label();
			pictureBox = new PictureBox();
			lRegisteredName = new Label();
			lRegisteredTo = new Label();
			SuspendLayout();

			mainMenu.MenuItems.Add(miOK);
			mainMenu.MenuItems.Add(miRegister);

			miOK.Text = "OK";
			miOK.Click += new EventHandler(miOK_Click);

			miRegister.Text = "Register";
			miRegister.Click += new EventHandler(miRegister_Click);

			lName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lName.Font = new Font("Tahoma", 12F, FontStyle.Bold);
			lName.Location = new Point(3, 27);
			lName.Name = "lName";
			lName.Size = new Size(234, 25);
			lName.Text = "<Name>";
			lName.TextAlign = ContentAlignment.TopCenter;

			lVersion.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lVersion.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			lVersion.Location = new Point(3, 52);
			lVersion.Name = "lVersion";
			lVersion.Size = new Size(234, 26);
			lVersion.Text = "<Version>";
			lVersion.TextAlign = ContentAlignment.TopCenter;

			pictureBox.Dock = DockStyle.Bottom;
			pictureBox.Location = new Point(0, 218);
			pictureBox.Name = "pictureBox";
			pictureBox.Size = new Size(240, 50);
			pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;

			lRegisteredName.Dock = DockStyle.Bottom;
			lRegisteredName.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			lRegisteredName.Location = new Point(0, 183);
			lRegisteredName.Name = "lRegisteredName";
			lRegisteredName.Size = new Size(240, 35);
			lRegisteredName.Tag = "UNREGISTERED";
			lRegisteredName.Text = "<Unregistered!>";
			lRegisteredName.TextAlign = ContentAlignment.TopCenter;

			lRegisteredTo.Dock = DockStyle.Bottom;
			lRegisteredTo.Font = new Font("Tahoma", 10F, FontStyle.Bold);
			lRegisteredTo.Location = new Point(0, 157);
			lRegisteredTo.Name = "lRegisteredTo";
			lRegisteredTo.Size = new Size(240, 26);
			lRegisteredTo.Tag = "REGISTERED_TO_MESSAGE";
			lRegisteredTo.Text = "<Registered To>";
			lRegisteredTo.TextAlign = ContentAlignment.TopCenter;

			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			AutoScroll = true;
			BackColor = Color.ForestGreen;
			ClientSize = new Size(240, 268);
			Controls.Add(lRegisteredTo);
			Controls.Add(lRegisteredName);
			Controls.Add(pictureBox);
			Controls.Add(lVersion);
			Controls.Add(lName);
			Menu = mainMenu;
			Name = "AboutDlg";
			Text = "About";
			ResumeLayout(false);
		}
	}
}
