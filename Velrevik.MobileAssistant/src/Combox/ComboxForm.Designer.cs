using Velrevik.Windows.Forms;

namespace Velrevik.MobileAssistant.Combox
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using MobileAssistant.Controls;

	/// <summary>
	/// Summary description for ComboxForm.
	/// </summary>
	public partial class ComboxForm : Velrevik.Windows.Forms.Form
	{
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ComboxForm));
			this.mainMenu1 = new global::System.Windows.Forms.MainMenu();
			this.menuItemClose = new global::System.Windows.Forms.MenuItem();
			this.menuItemMenu = new global::System.Windows.Forms.MenuItem();
			this.menuItemAbout = new global::System.Windows.Forms.MenuItem();
			this.menuItemSettings = new global::System.Windows.Forms.MenuItem();
			this.menuItemHelp = new global::System.Windows.Forms.MenuItem();
			this.menuItemVerlassen = new global::System.Windows.Forms.MenuItem();
			this.labelTitel = new global::Velrevik.Windows.Forms.Label();
			this.buttonB = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button0 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.buttonA = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button9 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button8 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button7 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button6 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button5 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button4 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button3 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button2 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.button1 = new global::Velrevik.MobileAssistant.Controls.ComboxButton();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemClose);
			this.mainMenu1.MenuItems.Add(this.menuItemMenu);
			// 
			// menuItemClose
			// 
			resources.ApplyResources(this.menuItemClose, "menuItemClose");
			this.menuItemClose.Click += new global::System.EventHandler(this.menuItemClose_Click);
			// 
			// menuItemMenu
			// 
			this.menuItemMenu.MenuItems.Add(this.menuItemAbout);
			this.menuItemMenu.MenuItems.Add(this.menuItemSettings);
			this.menuItemMenu.MenuItems.Add(this.menuItemHelp);
			this.menuItemMenu.MenuItems.Add(this.menuItemVerlassen);
			resources.ApplyResources(this.menuItemMenu, "menuItemMenu");
			// 
			// menuItemAbout
			// 
			resources.ApplyResources(this.menuItemAbout, "menuItemAbout");
			this.menuItemAbout.Click += new global::System.EventHandler(this.menuItemAbout_Click);
			// 
			// menuItemSettings
			// 
			resources.ApplyResources(this.menuItemSettings, "menuItemSettings");
			this.menuItemSettings.Click += new global::System.EventHandler(this.menuItemSettings_Click);
			// 
			// menuItemHelp
			// 
			resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
			this.menuItemHelp.Click += new global::System.EventHandler(this.menuItemHelp_Click);
			// 
			// menuItemVerlassen
			// 
			resources.ApplyResources(this.menuItemVerlassen, "menuItemVerlassen");
			this.menuItemVerlassen.Click += new global::System.EventHandler(this.menuItemVerlassen_Click);
			// 
			// labelTitel
			// 
			resources.ApplyResources(this.labelTitel, "labelTitel");
			this.labelTitel.BackColor = global::System.Drawing.Color.Transparent;
			this.labelTitel.ForeColor = global::System.Drawing.Color.Black;
			this.labelTitel.Name = "labelTitel";
			// 
			// buttonB
			// 
			resources.ApplyResources(this.buttonB, "buttonB");
			this.buttonB.Name = "buttonB";
			// 
			// button0
			// 
			resources.ApplyResources(this.button0, "button0");
			this.button0.Name = "button0";
			// 
			// buttonA
			// 
			resources.ApplyResources(this.buttonA, "buttonA");
			this.buttonA.Name = "buttonA";
			// 
			// button9
			// 
			resources.ApplyResources(this.button9, "button9");
			this.button9.Name = "button9";
			// 
			// button8
			// 
			resources.ApplyResources(this.button8, "button8");
			this.button8.Name = "button8";
			// 
			// button7
			// 
			resources.ApplyResources(this.button7, "button7");
			this.button7.Name = "button7";
			// 
			// button6
			// 
			resources.ApplyResources(this.button6, "button6");
			this.button6.Name = "button6";
			// 
			// button5
			// 
			resources.ApplyResources(this.button5, "button5");
			this.button5.Name = "button5";
			// 
			// button4
			// 
			resources.ApplyResources(this.button4, "button4");
			this.button4.Name = "button4";
			// 
			// button3
			// 
			resources.ApplyResources(this.button3, "button3");
			this.button3.Name = "button3";
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			// 
			// ComboxForm
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.labelTitel);
			this.Controls.Add(this.buttonB);
			this.Controls.Add(this.button0);
			this.Controls.Add(this.buttonA);
			this.Controls.Add(this.button9);
			this.Controls.Add(this.button8);
			this.Controls.Add(this.button7);
			this.Controls.Add(this.button6);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "ComboxForm";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
