/*
 * Runs a full-screen keypad that drives a voicemail call: when the form is activated with no
 * previous window, it posts itself a message that either drops it to the background or loads
 * settings and dials the configured number. A `SystemState` watch on the talking call and a
 * 10-second timer decide whether the call reached that number. Once the call is talking, a `Tapi`
 * object sends DTMF digits from keys and on-screen buttons. Pressing `*` (or `9` in the light
 * message menu) swaps between two label sets. `tapi`, `bMessageMenu` and `bPro` are the shared
 * state; `DeinitTapi` runs whenever the form goes to the background, is minimized or closes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using Velrevik.MobileAssistant.Controls;
using Velrevik.Windows.Forms;

namespace Velrevik.MobileAssistant.Combox
{
	/// <summary>
	/// Summary description for ComboxForm.
	/// </summary>
	public partial class ComboxForm : Velrevik.Windows.Forms.Form
	{
		/// <summary>
		/// Decodes a `WM_ACTIVATE` message: the low word of `wParam` is the activation kind, the
		/// high word is the minimized flag, and `lParam` is the other window involved.
		/// </summary>
		internal class ActivateArgs : System.EventArgs
		{
			private IntPtr wParam;
			private IntPtr wndPrevious;

			/// <summary>
			/// For example, a `wParam` of 0x00010001 gives `Active` = `ACTIVE` and `Minimized` =
			/// true.
			/// </summary>
			public WA Active { get { return (WA)(wParam.ToInt32() & 0xffff); } }
			public bool Minimized { get { return (wParam.ToInt32() >> 16 & 0xffff) != 0; } }
			public IntPtr WndPrevious { get { return wndPrevious; } }

			public ActivateArgs(IntPtr wParam, IntPtr lParam)
			{
				this.wParam = wParam;
				wndPrevious = lParam;
			}

			public enum WA
			{
				INACTIVE = 0,
				ACTIVE = 1,
				CLICKACTIVE = 2
			}
		}

		enum SIZE
		{
			RESTORED = 0,
			MINIMIZED = 1,
			MAXIMIZED = 2,
			MAXSHOW = 3,
			MAXHIDE = 4,
		}

		[Flags]
		enum SWP : uint
		{
			NOSIZE = 0x0001,
			NOMOVE = 0x0002,
			NOZORDER = 0x0004,
			NOREDRAW = 0x0008,
			NOACTIVATE = 0x0010,
			FRAMECHANGED = 0x0020,
			SHOWWINDOW = 0x0040,
			HIDEWINDOW = 0x0080,
			NOCOPYBITS = 0x0100,
			NOOWNERZORDER = 0x0200,
			NOSENDCHANGING = 0x0400,
			/// <summary>
			/// `DRAWFRAME` and `NOREPOSITION` are the usual Win32 aliases of `FRAMECHANGED` and
			/// `NOOWNERZORDER`, so they share their bits.
			/// </summary>
			DRAWFRAME = 0x0020,
			NOREPOSITION = 0x0200,
		}

		[DllImport("coredll.dll")]
		static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SWP uFlags);

		[DllImport("coredll.dll")]
		static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("aygshell.dll", EntryPoint = "#183")]
		static extern void SHNavigateBack();

		static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
		static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
		static readonly IntPtr HWND_TOP = new IntPtr(0);
		static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

		const string comboxTitle = "Combox";
		/// <summary>
		/// Started after a call is placed or expected; if the combox call is not talking within its
		/// interval, the tick reports no service and hides the form.
		/// </summary>
		private System.Windows.Forms.Timer timeOutCall = new System.Windows.Forms.Timer();
		const int WM_SIZE = 0x0005;
		const int WM_ACTIVATE = 0x0006;
		private	const int WM_APP = 0x8000;
		/// <summary>
		/// Private messages the form posts to itself from `OnActivated`, so that the work runs
		/// after activation has finished.
		/// </summary>
		private const int WM_GOBACKGROUND = WM_APP + 100;
		private const int WM_MAKECONNECTION = WM_APP + 101;
		
		private const string keyCombox = @"Software\Velrevik\Combox";

		private static RegistryKey registryKeyCombox = Registry.LocalMachine.CreateSubKey(keyCombox);

		/// <summary>
		/// Selects which of the two label sets is shown; `SendDigit` toggles it to follow the menu
		/// the voicemail system is in.
		/// </summary>
		private bool bMessageMenu = true;
		private bool bPro = true;
		private System.Drawing.Font keyFont = new System.Drawing.Font("Tahoma", 11, FontStyle.Bold);

		/// <summary>
		/// Key characters in the same order as the `buttons` array, so an index into one finds the
		/// matching entry in the other.
		/// </summary>
		private static readonly char[] numbers = { '1', '2', '3', '4', '5', '6', '7', '8', '9', '*', '0', '#' };

        /// <summary>
        /// Each label table has 12 entries, indexed like `numbers`; an empty string leaves that key
        /// without a label. Index 8 (key `9`) opens the settings menu in the light variant.
        /// </summary>
        private static readonly string[] stringsLight1 = {
			localstrings.callback,
			localstrings.store,
			localstrings.delete,
			localstrings.replay,
			"",	// fast_forward
			"",	// fast_backward
			"",	// infos
			"",	// help
		    localstrings.settings,
		    localstrings.cancel,
			"",	// pause
			localstrings.next_message,
		};

		/// <summary>
		/// Index 9 (key `*`) returns to the message menu, which matches the `*` handling in
		/// `SendDigit`.
		/// </summary>
		private static readonly string[] stringsLight2 = {
			localstrings.greetings,
			localstrings.password,
			localstrings.menu_hear_mute,
			localstrings.language,
			"",	// call callback number
			"",	// fax receive
			"",	// fast_backward
			"",	// help
			"",	// set callback number
			localstrings.return_to_messages,
			"",	// pause
			"",	// jump
		};

        private static readonly string[] stringsPro1 = {
			localstrings.callback,
			localstrings.store,
			localstrings.delete_pro,
			localstrings.replay,
			localstrings.forward10,
			localstrings.infos,
			localstrings.rewind10,
			localstrings.pause,
			localstrings.jump,
			localstrings.settings,
			localstrings.help,
			localstrings.next_message,
		};

		private static readonly string[] stringsPro2 = {
			localstrings.greetings,
			localstrings.services,
			localstrings.access,
			localstrings.language,
			localstrings.message,
			localstrings.fax,
			"",	// fast_backward
			"",	// help
			"",	// set callback number
			localstrings.return_to_messages,
			localstrings.help,
			"",	// jump
		};

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemClose;
		private Velrevik.Windows.Forms.Label labelTitel;
		private ComboxButton button1;
		private ComboxButton buttonB;
		private ComboxButton button0;
		private ComboxButton buttonA;
		private ComboxButton button9;
		private ComboxButton button8;
		private ComboxButton button7;
		private ComboxButton button6;
		private ComboxButton button5;
		private ComboxButton button4;
		private ComboxButton button3;
		private ComboxButton button2;
		private System.Windows.Forms.MenuItem menuItemMenu;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemSettings;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemVerlassen;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;

		private SystemState statePhoneCallTalking;

		private Tapi tapi;
		private bool initSettingsActive = false;
		private bool active = false;
		public bool Active { get { return active; } }

		private delegate void CallActivateDelegate();
		/// <summary>
		/// Set only while a modal dialog is open, so that `GoToForeground` can restack that dialog
		/// together with the form.
		/// </summary>
		private CallActivateDelegate callActivate = null;

		private ComboxButton[] buttons;
		private System.Drawing.Bitmap scmLogo;
		private System.Drawing.Bitmap background;
		
		public ComboxForm(string[] commandLineArg)
		{
			// A `/fast` argument makes the first activation send the form to the background
			// instead of dialing.
			foreach (string arg in commandLineArg)
			{
				if (arg.CompareTo("/fast") == 0)
				{
					fastStart = true;
					break;
				}
			}
			if (components == null)
			{
				components = new System.ComponentModel.Container();
			}
			
			// The input panel is created and added to `components` before `InitializeComponent`,
			// so `Dispose` releases it along with the designer components.
			inputPanel1 = new InputPanel();
			components.Add(inputPanel1);
			inputPanel1.Enabled = false;
			
			InitializeComponent();
			
			background = localstrings.Wolkenhimmel;
			scmLogo = localstrings.scm;

			// get all buttons into one array
			buttons = new ComboxButton[] {button1, button2, button3, button4, button5, button6, button7, button8, button9, buttonA, button0, buttonB};
			// The array order must match `numbers`: `buttonA` stands for `*` and `buttonB` for
			// `#`.
			foreach (ComboxButton button in buttons)
				button.Click += new System.EventHandler(button_Click);

			MinimizeBox = true;

			// init all call related elements
			InitCallHooks();

			WndProcHooker.HookWindowProc(this, new WndProcHooker.WndProcCallback(WindowProc));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (statePhoneCallTalking != null)
				statePhoneCallTalking.Dispose();
			timeOutCall.Enabled = false;
			timeOutCall.Dispose();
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
		/// Handles incoming windows messages
		/// </summary>
		/// <param name="m"></param>
		/// <param name="handled"></param>
		void WindowProc(ref Microsoft.WindowsCE.Forms.Message m, ref bool handled)
		{
			switch (m.Msg)
			{
				case WM_ACTIVATE:
					{
						// Activation is routed through `OnActivated` with the decoded arguments,
						// and the message is marked handled with a zero result.
						ActivateArgs args = new ActivateArgs(m.WParam, m.LParam);
						OnActivated(args);
						handled = true;
						m.Result = IntPtr.Zero;
						break;
					}
				case WM_GOBACKGROUND:
					GoToBackground();
					fastStart = false;
					break;
				case WM_MAKECONNECTION:
					// The `initSettingsActive` flag blocks re-entry while `InitSettings` shows a
					// modal dialog that pumps messages; a non-null `tapi` means a connection
					// already exists.
					if (!initSettingsActive && tapi == null)
					{
						initSettingsActive = true;
						try
						{
							MakeNewConnection();
						}
						catch (System.Exception ex)
						{
							MessageBox.Show(ex.Message);
							throw ex;
						}
						finally
						{
							initSettingsActive = false;
						}
					}
					break;
				case WM_SIZE:
					// Minimizing the form drops the TAPI line and stops the timeout.
					if (m.WParam.ToInt32() == (int)SIZE.MINIMIZED)
						DeinitTapi();
					break;
			}
		}

		/// <summary>
		/// check if the number or phone match with the combox
		/// </summary>
		/// <param name="name">phone name</param>
		/// <param name="number">phone number</param>
		/// <returns></returns>
		protected bool IsComboxOrPhoneNumber(string name, string number)
		{
			// A call counts as the combox when the caller name equals the contact name that
			// `InitSettings` files, or when the number equals the configured voicemail number.
			if (!string.IsNullOrEmpty(name) && name.CompareTo(comboxTitle) == 0)
			{
				return true;
			}
			else if (!string.IsNullOrEmpty(number) && number.CompareTo(Settings.ComboxPhoneNumber1) == 0)
			{
				return true;
			}
			return false;
		}

		private bool fastStart;
		private void MakeNewConnection()
		{
			// If that call is already talking, the line opens at once. Otherwise the number is
			// dialed and the timer waits for `statePhoneCallTalking_Changed` to open the line. If
			// `InitSettings` fails, the form just goes to the background.
			if (InitSettings())
			{
				bMessageMenu = true;
				InitButtons();
				if (IsComboxOrPhoneNumber(SystemState.PhoneTalkingCallerName, SystemState.PhoneTalkingCallerNumber))
				{
					if (SystemState.PhoneCallTalking)
						InitTapi();
					else
						timeOutCall.Enabled = true;
				}
				else
				{
					Phone phone = new Phone();
					// The number is passed with a trailing null character.
					phone.Talk(Settings.ComboxPhoneNumber1+"\0", false);
					timeOutCall.Enabled = true;
				}
			}
			else
				GoToBackground();
		}


		private void InitCallHooks()
		{
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				// Registers the application to be launched when an incoming call's caller name
				// equals the combox title.
				SystemState phoneIncomingCall = new SystemState(SystemProperty.PhoneIncomingCallerName);
				phoneIncomingCall.ComparisonValue = comboxTitle;
                phoneIncomingCall.ComparisonType = StatusComparisonType.Equal;
                phoneIncomingCall.EnableApplicationLauncher(comboxTitle);
				statePhoneCallTalking = new SystemState(SystemProperty.PhoneCallTalking);
				statePhoneCallTalking.Changed += new ChangeEventHandler(statePhoneCallTalking_Changed);

				timeOutCall.Interval = 10000; // 10 seconds
				timeOutCall.Tick += new EventHandler(timeOutCall_Tick);
				timeOutCall.Enabled = false;
			}
		}

		private bool InitSettings()
		{
			try
			{
				// On Windows CE, `CodeBase` is a plain path; on other platforms it is a URI and
				// has to be turned into a local path first.
				string basepath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
				if (Environment.OSVersion.Platform != PlatformID.WinCE)
					basepath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

				string settingspath = basepath + "\\settings.xml";
				System.IO.FileInfo fi = new System.IO.FileInfo(settingspath);
				// The settings file is read once and then deleted, after clearing its read-only
				// flag. Later runs rely on the value already kept in `Settings`. Exactly one
				// `Voicemail1` element is needed to take the number.
				if (fi.Exists)
				{
					System.Xml.XmlDocument settingsIni = new System.Xml.XmlDocument();
					settingsIni.XmlResolver = null;
					settingsIni.Load(settingspath);
					System.Xml.XmlNodeList nl = settingsIni.DocumentElement.GetElementsByTagName("Voicemail1");
					if (nl.Count == 1)
						Settings.ComboxPhoneNumber1 = nl[0].InnerText.Trim();
					fi.Attributes &= ~System.IO.FileAttributes.ReadOnly;
					fi.Delete();
				}
			}
			catch
			{
				// Any failure while reading the file, including malformed XML, reports no service
				// and stops the connection.
				MessageBox.Show(localstrings.noservice, comboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}

			if (string.IsNullOrEmpty(Settings.ComboxPhoneNumber1))
			{
				MessageBox.Show(localstrings.noservice, comboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return false;
			}
			byte[] imsi = Settings.Imsi;
			byte[] imsi2 = Tapi.GetImsi();
			// A stored IMSI that is missing or different from the current one, such as after a SIM
			// change, forces the settings dialog. Cancelling it aborts the connection; accepting
			// it stores the new IMSI.
			bool equals = (imsi != null && imsi.Length == imsi2.Length);
			for (int i = 0; equals && i < imsi.Length; i++)
				equals = (imsi[i] == imsi2[i]);
			if (!equals)
			{
				using (SettingsProForm dlg = new SettingsProForm(true))
				{
					callActivate = delegate()
						{
							SetWindowPos(dlg.Handle, Handle, 0, 0, 0, 0, SWP.NOSIZE|SWP.NOMOVE|SWP.SHOWWINDOW|SWP.NOCOPYBITS);
						};
					dlg.Owner = this;
					DialogResult result = dlg.ShowDialog();
					callActivate = null;
					if (result != DialogResult.OK)
						return false;
				}
				Settings.Imsi = imsi2;
			}
			bPro = Settings.ComboxPro;

			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				// Ensures a contact filed under the combox title holds the current number, so that
				// the caller-name checks in `InitCallHooks` and `IsComboxOrPhoneNumber` can match.
				OutlookSession outlook = new OutlookSession();
				System.ComponentModel.PropertyDescriptor prop = System.ComponentModel.TypeDescriptor.GetProperties(typeof(Contact))["FileAs"];
				int index = outlook.Contacts.Items.Find(prop, comboxTitle);
				Contact contact;
				if (index >= 0)
					contact = outlook.Contacts.Items[index];
				else
					contact = outlook.Contacts.Items.AddNew();
				contact.FileAs = comboxTitle;
                contact.MobileTelephoneNumber = Settings.ComboxPhoneNumber1;
				contact.Update();
				outlook.Dispose();
			}
			return true;
		}

		private void InitButtons()
		{
			labelTitel.Text = bMessageMenu ? localstrings.message_menu : localstrings.settings_menu;

			// Lays out the 12 buttons in three columns with a 1-pixel margin on each side. For
			// example, a width of 240 gives columns 80 wide, with buttons 78 wide at left
			// positions 1, 81 and 161. Rows are not positioned here.
			int width = Width / 3;
			int i = 0;

			string[] keyText = bPro
				? (bMessageMenu ? stringsPro1 : stringsPro2)
				: (bMessageMenu ? stringsLight1 : stringsLight2);
			for (int x = 0; x < 4; x++)
			{
				for (int y = 0; y < 3; y++)
				{
					ComboxButton button = buttons[i];
					button.Left = width * y + 1;
					button.Width = width-2;
					button.Text = keyText[i];
					button.KeyFont = keyFont;
					button.Style = DrawingStyle.Velrevik;
					i++;
				}
			}
		}
		
		private void statePhoneCallTalking_Changed(object sender, ChangeEventArgs args)
		{
			// A talking call to the combox stops the timeout, rebuilds the connection and shows
			// the form. A call that stops while a line is open sends the form to the background,
			// which also closes the line.
			if (SystemState.PhoneCallTalking && IsComboxOrPhoneNumber(SystemState.PhoneTalkingCallerName, SystemState.PhoneTalkingCallerNumber))
			{
				timeOutCall.Enabled = false;
				try
				{
					MakeNewConnection();
				}
				catch (System.Exception ex)
				{
					MessageBox.Show(ex.Message);
					throw ex;
				}
				GoToForeground();
			}
			else
			{
				if (tapi != null)
					GoToBackground();
			}
		}

		private void timeOutCall_Tick(object sender, EventArgs e)
		{
			timeOutCall.Enabled = false;
			MessageBox.Show(localstrings.noservice, comboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			GoToBackground();
		}

		private void InitTapi()
		{
			// Creates and initializes the line only once; later calls reuse it until `DeinitTapi`
			// clears it.
			if (tapi == null)
			{
				tapi = new Tapi();
				tapi.Init();
			}
		}

		private void DeinitTapi()
		{
			timeOutCall.Enabled = false;
			if (tapi != null)
			{
				tapi.Close();
				tapi = null;
			}
		}

		protected override void OnClosed(System.EventArgs e)
		{
			DeinitTapi();
			base.OnClosed(e);
		}

		private ComboxButton buttonPressed = null;
		/// <summary>
		/// First releases the previously highlighted button, then highlights the button for `c`
		/// even when no line is open. Digits and characters that are not keys on the pad are never
		/// sent without a line.
		/// </summary>
		private void SendDigit(char c)
		{
			if (buttonPressed != null)
			{
				buttonPressed.Pressed = false;
				buttonPressed = null;
			}
			if (tapi == null)
				return;
			int i = Array.IndexOf(numbers, c);
			if (i >= 0)
			{
				buttonPressed = buttons[i];
				buttonPressed.Pressed = true;
			}
			if (char.IsDigit(c) || c == '#')
			{
				tapi.SendDigit(c.ToString());
				// In the light variant, `9` in the message menu opens the settings menu on the
				// remote side, so the labels switch with it.
				if (!bPro && bMessageMenu && c == '9')
				{
					bMessageMenu = !bMessageMenu;
					InitButtons();
				}
			}
			else if (c == '*')
			{
				tapi.SendDigit("*");
				// `*` switches menus in the pro variant both ways. In the light variant it only
				// returns from the settings menu.
				if (bPro || !bMessageMenu)
				{
					bMessageMenu = !bMessageMenu;
					InitButtons();
				}
			}
		}

		protected override void OnKeyUp( KeyEventArgs e )
		{
			base.OnKeyUp(e);
			// Ctrl+Q quits the application. Any other key release clears the highlight set in
			// `SendDigit`.
			if (e.Control && e.KeyCode == Keys.Q)
			{
				e.Handled = true;
				Application.Exit();
				return;
			}
			if (buttonPressed != null)
			{
				buttonPressed.Pressed = false;
				buttonPressed = null;
			}
		}

		protected override void OnKeyPress( KeyPressEventArgs e )
		{
			base.OnKeyPress(e);
			SendDigit(e.KeyChar);
		}

		private void button_Click(object sender, EventArgs e)
		{
			ComboxButton button = (ComboxButton)sender;
			// Sends the first character of the button's `KeyText`, so clicks and key presses share
			// one path.
			SendDigit(button.KeyText[0]);
		}

		private void MakeBackground()
		{
			if (background != null && scmLogo != null)
			{
				Size size = ClientSize;
				// The bitmap is rebuilt only when the client size changes. It draws the logo in
				// the top-right corner over white, keyed on the colour of the logo's pixel (0,0)
				// so that its background shows through.
				if (BackgroundImage == null || BackgroundImage.Size != size)
				{
					float scaleY = CurrentAutoScaleDimensions.Height / 96f;
					float scaleX = CurrentAutoScaleDimensions.Width / 96f;
					Bitmap b = new Bitmap(size.Width, size.Height);
					using (Graphics g = Graphics.FromImage(b))
					{
						g.Clear(Color.White);
						// find the color of the background (pixel 0,0)
						ImageAttributes imageAttributes = new ImageAttributes();
						Color color = scmLogo.GetPixel(0, 0);
						imageAttributes.SetColorKey(color, color);
						
						// calc remaining space for label
						labelTitel.Text = bMessageMenu ? localstrings.message_menu : localstrings.settings_menu;
						SizeF sizef1 = g.MeasureString(localstrings.message_menu, labelTitel.Font);
						SizeF sizef2 = g.MeasureString(localstrings.settings_menu, labelTitel.Font);
						// Leaves room for the wider of the two menu titles plus 10 pixels, so the
						// logo never covers the title whichever menu is shown.
						int remainWidth = size.Width - ((int)Math.Max(sizef1.Width, sizef2.Width) + 10);
						
						// logo height = 20 pixel at 96 dpi -> scale to current dpi
						int imageHeight = (int)(2 * scaleY);
						// The logo is 20 pixels high at 96 dpi, scaled to the current dpi. For
						// example, at 192 dpi a 40×120 logo is 40 high and 120 wide. If only 100
						// pixels remain, it shrinks to 100×33 and is centred vertically at
						// (46-33)/2 = 6.
						int height = (int)(20 * scaleY);
						float width = (float)(20.0 / scmLogo.Height * scmLogo.Width * scaleX);
						int imageWidth = Math.Min((int)width, remainWidth);
						if (width > remainWidth)
						{
							height = scmLogo.Height * imageWidth / scmLogo.Width;
							imageHeight = (int)((23 * scaleY - height)/2);
						}

						Rectangle imageSize = new Rectangle(size.Width-2-imageWidth, imageHeight, imageWidth, height);
						g.DrawImage(scmLogo, imageSize, 0, 0, scmLogo.Width, scmLogo.Height, GraphicsUnit.Pixel, imageAttributes);
					}
					// The old image is disposed only after the new one is assigned, so the form
					// never holds a disposed background.
					Image previous = BackgroundImage;
					BackgroundImage = b;
					if (previous != null)
						previous.Dispose();
				}
			}
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			MakeBackground();
			// `buttons` is null during `InitializeComponent`, when resizes can already occur.
			if (buttons != null)
				InitButtons();
		}

		private void menuItemSettings_Click(object sender, System.EventArgs e)
		{
			// Reloads `bPro` after the dialog closes, so a variant change takes effect on the next
			// layout.
			using (SettingsProForm dlg = new SettingsProForm(false))
			{
				callActivate = delegate()
					{
						SetWindowPos(dlg.Handle, Handle, 0, 0, 0, 0, SWP.NOSIZE|SWP.NOMOVE|SWP.SHOWWINDOW|SWP.NOCOPYBITS);
					};
				dlg.Owner = this;
				dlg.ShowDialog();
				callActivate = null;
				bPro = Settings.ComboxPro;
			}
			InitButtons();
		}

		protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs e)
		{
			string topic = "Combox_Form";
			// The help file comes from the registry value `HelpFile` when present, otherwise from
			// the localized default, and the topic follows `#`.
			string file = registryKeyCombox.GetValue("HelpFile", localstrings.help_file) as string;
			string filetopic = file + "#" + topic;

			base.OnHelpRequested(e);
			System.Windows.Forms.Help.ShowHelp(this, filetopic);
		}

		private void menuItemHelp_Click(object sender, System.EventArgs e)
		{
			OnHelpRequested(null);
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			using (About dlg = new About(this))
			{
				callActivate = delegate()
					{
						SetWindowPos(dlg.Handle, Handle, 0, 0, 0, 0, SWP.NOSIZE|SWP.NOMOVE|SWP.SHOWWINDOW|SWP.NOCOPYBITS);
					};
				
				dlg.ShowDialog();
				callActivate = null;
			}
		}

		private void menuItemClose_Click(object sender, System.EventArgs e)
		{
			GoToBackground();
		}
			
		private void Exit()
		{
			Close();
			Application.Exit();
		}

		private void GoToBackground()
		{
			DeinitTapi();
			// Navigates back only while this form is active, then moves the window to the bottom
			// of the Z-order without activating it.
			if (Active)
				SHNavigateBack();
			SetWindowPos(Handle, HWND_BOTTOM, 0, 0, 0, 0, SWP.NOSIZE|SWP.NOMOVE|SWP.NOACTIVATE|SWP.NOCOPYBITS);
		}
		
		private void GoToForeground()
		{
			SetWindowPos(Handle, HWND_TOP, 0, 0, 0, 0, SWP.NOSIZE|SWP.NOMOVE|SWP.SHOWWINDOW);
			SetForegroundWindow((IntPtr)(Handle.ToInt32() | 1));
			// Lets an open modal dialog be restacked with the form so that it stays visible.
			if (callActivate != null)
				callActivate();
		}


		private void menuItemVerlassen_Click(object sender, System.EventArgs e)
		{
			DeinitTapi();
			Exit();
		}

		protected override void OnActivated(System.EventArgs e)
		{
			base.OnActivated(e);
			ActivateArgs args = e as ActivateArgs;
			if (args != null)
			{
				if (args.Active != ActivateArgs.WA.INACTIVE)
				{
					active = true;
					// Reacts only to activation with no previous window. Fast start posts a
					// message to hide the form and clears the flag when it is handled; otherwise
					// the posted message starts the connection.
					if (args.WndPrevious == System.IntPtr.Zero)
					{
						if (fastStart)
						{
							Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(this.Handle, WM_GOBACKGROUND, IntPtr.Zero, IntPtr.Zero);
							MessageWindow.PostMessage(ref msg);
						}
						else
						{
							Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(this.Handle, WM_MAKECONNECTION, IntPtr.Zero, IntPtr.Zero);
							MessageWindow.PostMessage(ref msg);
						}
					}
				}
				else
				{
					// Deactivation clears `active` only when no other window is involved, which
					// `GoToBackground` uses to decide whether to navigate back.
					if (args.WndPrevious == System.IntPtr.Zero)
						active = false;
				}
			}
		}
	}
}
