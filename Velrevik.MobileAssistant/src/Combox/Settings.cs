/*
 * Keeps the voicemail number and option flags in two current-user registry keys, opened once for
 * the process when the class is first used. The number goes under the Vmail key, while the Pro
 * flag and binary Imsi value go under the application's own key.
 */
using Microsoft.Win32;

namespace Velrevik.MobileAssistant.Combox {
	/// <summary>
	/// Registry access
	/// </summary>
	internal static class Settings {
		/// <summary>
		/// CreateSubKey opens the key or creates it when absent, so these fields are set before any
		/// property runs.
		/// </summary>
		private static RegistryKey registryKeyVmail = Registry.CurrentUser.CreateSubKey(keyNameVmail);
		private static RegistryKey registryKeyCombox = Registry.CurrentUser.CreateSubKey(keyNameCombox);

		private const string keyNameVmail = @"Software\Microsoft\Vmail";
		private const string valueNamePhoneNumber1 = "PhoneNumber1";
		private const string valueRegOverridesSIM = "RegOverridesSIM";

		private const string keyNameCombox = @"Software\Velrevik\Combox";
		private const string valueNamePro = "Pro";
		private const string valueNameImsi = "Imsi";

		public static string ComboxPhoneNumber1 {
			get {
				return (string) registryKeyVmail.GetValue(valueNamePhoneNumber1, "");
			}
			set {
				registryKeyVmail.SetValue(valueNamePhoneNumber1, value);
				// Every write of the number also stores RegOverridesSIM as 1; nothing here clears
				// it.
				registryKeyVmail.SetValue(valueRegOverridesSIM, 1);
			}
		}

		public static bool ComboxPro {
			get {
				// SetValue stores a bool as its string form, so reading compares strings; a
				// missing value reads as empty and gives false.
				return registryKeyCombox.GetValue(valueNamePro, "").ToString() == true.ToString();
			}
			set {
				registryKeyCombox.SetValue(valueNamePro, value);
			}
		}

		public static bool FirstCall {
			get {
				// True until Pro has been written once, whether as true or false.
				return registryKeyCombox.GetValue(valueNamePro) == null;
			}
		}

		public static byte[] Imsi {
			get {
				return (byte[]) registryKeyCombox.GetValue(valueNameImsi);
			}
			set {
				registryKeyCombox.SetValue(valueNameImsi, value, RegistryValueKind.Binary);
			}
		}

	}
}
