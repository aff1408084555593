/*
 * Shows a dialog with one check box for the premium option. OK stores the box and returns OK,
 * Cancel returns without saving, and a menu command dials the support hotline. On first use the
 * box starts cleared and two-state, otherwise it starts from the stored setting, and any change to
 * it enables OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.WindowsMobile.Telephony;

namespace Velrevik.MobileAssistant.Combox {
	public class SettingsProForm : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelWelcome;
		private System.Windows.Forms.Label labelFirstUse;
		private System.Windows.Forms.Label labelHotline;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox checkBoxPro;
		private MainMenu mainMenu1;
		private MenuItem menuItemOk;
		private MenuItem menuItemMenu;
		private MenuItem menuItemHotline;
		private MenuItem menuItemCancel;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsProForm));
            this.labelWelcome = new System.Windows.Forms.Label();
            this.labelFirstUse = new System.Windows.Forms.Label();
            this.labelHotline = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBoxPro = new System.Windows.Forms.CheckBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOk = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemHotline = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelWelcome
            // 
            resources.ApplyResources(this.labelWelcome, "labelWelcome");
            this.labelWelcome.Name = "labelWelcome";
            // 
            // labelFirstUse
            // 
            resources.ApplyResources(this.labelFirstUse, "labelFirstUse");
            this.labelFirstUse.Name = "labelFirstUse";
            // 
            // labelHotline
            // 
            resources.ApplyResources(this.labelHotline, "labelHotline");
            this.labelHotline.Name = "labelHotline";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.checkBoxPro);
            this.panel1.Controls.Add(this.labelWelcome);
            this.panel1.Controls.Add(this.labelFirstUse);
            this.panel1.Controls.Add(this.labelHotline);
            this.panel1.Name = "panel1";
            // 
            // checkBoxPro
            // 
            resources.ApplyResources(this.checkBoxPro, "checkBoxPro");
            this.checkBoxPro.Name = "checkBoxPro";
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOk);
            this.mainMenu1.MenuItems.Add(this.menuItemMenu);
            resources.ApplyResources(this.menuItemOk, "menuItemOk");
            this.menuItemOk.Click += new System.EventHandler(this.menuItemOk_Click);
            // 
            // menuItemMenu
            // 
            this.menuItemMenu.MenuItems.Add(this.menuItemHotline);
            this.menuItemMenu.MenuItems.Add(this.menuItemCancel);
            resources.ApplyResources(this.menuItemMenu, "menuItemMenu");
            // 
            // menuItemHotline
            // 
            resources.ApplyResources(this.menuItemHotline, "menuItemHotline");
            this.menuItemHotline.Click += new System.EventHandler(this.menuItemHotline_Click);
            // 
            // menuItemCancel
            // 
            resources.ApplyResources(this.menuItemCancel, "menuItemCancel");
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // 
            // SettingsProForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.Name = "SettingsProForm";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
		
		public SettingsProForm(bool bFirst) {
			InitializeComponent();

			if (bFirst) {
				this.checkBoxPro.ThreeState = false;
				this.checkBoxPro.CheckState = CheckState.Unchecked;
			} else {
				this.checkBoxPro.Checked = Settings.ComboxPro;
			}
			// The change handler is attached only after the starting state is set, so loading the
			// stored value does not fire it.
			this.checkBoxPro.CheckStateChanged += new EventHandler(checkBoxPro_CheckStateChanged);
		}

		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e) {
			base.OnKeyUp(e);
			if (e.Control && e.KeyCode == System.Windows.Forms.Keys.Q) {
				e.Handled = true;
				System.Windows.Forms.Application.Exit();
			}
		}

		private void menuItemOk_Click(object sender, EventArgs e) {
			this.DialogResult = DialogResult.OK;
			// Assigning DialogResult closes a modally shown form after this handler returns, so
			// the flag is written before the caller sees OK.
			Settings.ComboxPro = this.checkBoxPro.Checked;
		}

		private void menuItemHotline_Click(object sender, EventArgs e) {
			Phone phone = new Phone();
			// The true argument makes Talk ask the user to confirm before dialing.
			phone.Talk("+15555550100\0", true);
		}

		private void menuItemCancel_Click(object sender, EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
		}

		private void checkBoxPro_CheckStateChanged(object sender, EventArgs e) {
			// After any user change the box stays two-state and cannot return to indeterminate.
			checkBoxPro.ThreeState = false;
			menuItemOk.Enabled  = true;
		}
	}
}
