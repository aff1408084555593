/*
 * Shows an About form whose caption and title label come from the assembly's title attribute and
 * whose version label is built from a localized format string and the assembly version. The
 * constructor runs under a wait cursor, fills the labels, adds a disabled input panel to the
 * component container so it is released with the form, and sets the owner. On every resize the
 * labels and lower logo are moved according to the client size, scaled from the 96 DPI design base
 * to the current DPI. Ctrl+Q ends the whole application, while Close shuts only this form.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Velrevik.Windows.Forms;
using Form = System.Windows.Forms.Form;
using Label = System.Windows.Forms.Label;

namespace Velrevik.MobileAssistant {
	public class About : System.Windows.Forms.Form {
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		private MenuItem menuItemClose;
		private System.Windows.Forms.PictureBox velrevikLogo;

		/// <summary>
		/// The program title that will be displayed in the editor.
		/// </summary>
		public string Title {
			get {
				return this.Text;
			}
			set {
				lbTitle.Text = value;
				this.Text = value;
			}
		}

        private Label lbVersion;
        private Label lbTitle;
        private Label lbCopyRight;
        private Label lbCreated;
        private PictureBox bravelorLogo;

		/// <summary>
		/// The wait cursor shown for the whole setup is restored when the using block ends, even if
		/// a step throws.
		/// </summary>
		public About(Form parentForm) {
			using (new WaitCursor()) {
				InitializeComponent();

				ResourceManager rm = new ResourceManager(typeof(About));

				// get title and version from assembly annotation
				object[] titleArray = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), true);
				AssemblyTitleAttribute aTitle = titleArray[0] as AssemblyTitleAttribute;
                if (aTitle != null)
                {
                    Title = aTitle.Title;
                }

                Version version = Assembly.GetExecutingAssembly().GetName().Version;

                // create an input panel and add it to the form's components
                inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
                // InitializeComponent here never assigns components, so the container is created
                // now, and adding the panel to it lets Dispose release it.
                if (components == null)
                    components = new System.ComponentModel.Container();
                components.Add(inputPanel1);

                // prevent input panel to shrink the form
                inputPanel1.Enabled = false;

                // The four format arguments are the major, minor and build numbers and a fixed
                // platform name; version 1.2.345 passes 1, 2, 345 and "Pocket PC".
                lbVersion.Text = string.Format(rm.GetString("lbVersion.Text"), version.Major, version.Minor, version.Build, "Pocket PC");

                Owner = parentForm;
			}
		}

		private void menuItemClose_Click(object sender, EventArgs e) {
			Close();
		}

		private void About_Resize(object sender, EventArgs e) {
			// The ratios map 96 DPI layout numbers to the current DPI; at 192 DPI both are 2, so
			// the bottom strip grows from 45 to 90 pixels.
			float heightRatio = CurrentAutoScaleDimensions.Height / 96.0f;
			float widthRatio = CurrentAutoScaleDimensions.Width / 96.0f;

			// relayout labels
			int imgHeight = (int)(( this.ClientSize.Height - 45 * heightRatio));
			int logoTop = (int)(78 * heightRatio);
			// Splits the height between the logo offset and the image row, less 60 scaled pixels,
			// into three gaps; a client height of 268 at 96 DPI gives imgHeight 223 and between
			// (223 - 78 - 60) / 3 = 28.
			int between = (int) ((imgHeight - logoTop - 60*heightRatio)/3);

			lbVersion.Top = logoTop + between;
			lbVersion.Width = (int)(this.ClientSize.Width - 5*widthRatio);

			lbCopyRight.Top = (int)(96 * heightRatio) + between*2;
			lbCopyRight.Width = (int)(this.ClientSize.Width - 5*widthRatio);

			velrevikLogo.Top = imgHeight;
			lbCreated.Top = imgHeight;
			lbCreated.Width = (int)(this.ClientSize.Width - 50*widthRatio);
		}

		private void About_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			// KeyPreview is on, so Ctrl+Q reaches this handler from any child control.
			if (e.Control && e.KeyCode == System.Windows.Forms.Keys.Q) {
				e.Handled = true;
				System.Windows.Forms.Application.Exit();
			}
		}

		///	<summary>
		///	Clean up any resources being used.
		///	</summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemClose = new System.Windows.Forms.MenuItem();
            this.velrevikLogo = new System.Windows.Forms.PictureBox();
            this.lbVersion = new System.Windows.Forms.Label();
            this.lbTitle = new System.Windows.Forms.Label();
            this.lbCopyRight = new System.Windows.Forms.Label();
            this.lbCreated = new System.Windows.Forms.Label();
            this.bravelorLogo = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemClose);
            resources.ApplyResources(this.menuItemClose, "menuItemClose");
            this.menuItemClose.Click += new System.EventHandler(this.menuItemClose_Click);
            // 
            // velrevikLogo
            // 
            resources.ApplyResources(this.velrevikLogo, "velrevikLogo");
            this.velrevikLogo.Name = "velrevikLogo";
            // 
            // lbVersion
            // 
            resources.ApplyResources(this.lbVersion, "lbVersion");
            this.lbVersion.Name = "lbVersion";
            // 
            // lbTitle
            // 
            resources.ApplyResources(this.lbTitle, "lbTitle");
            this.lbTitle.Name = "lbTitle";
            // 
            // lbCopyRight
            // 
            resources.ApplyResources(this.lbCopyRight, "lbCopyRight");
            this.lbCopyRight.Name = "lbCopyRight";
            // 
            // lbCreated
            // 
            resources.ApplyResources(this.lbCreated, "lbCreated");
            this.lbCreated.Name = "lbCreated";
            // 
            // bravelorLogo
            // 
            resources.ApplyResources(this.bravelorLogo, "bravelorLogo");
            this.bravelorLogo.Name = "bravelorLogo";
            // 
            // About
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.velrevikLogo);
            this.Controls.Add(this.lbVersion);
            this.Controls.Add(this.lbTitle);
            this.Controls.Add(this.lbCopyRight);
            this.Controls.Add(this.lbCreated);
            this.Controls.Add(this.bravelorLogo);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "About";
            this.Resize += new System.EventHandler(this.About_Resize);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.About_KeyUp);
            this.ResumeLayout(false);

		}
		#endregion
    }
}
