/*
 * Shared values: identity strings, names of serialized data files and a data folder, custom item
 * property names, a help page address, a window message number and a delete-confirmation prompt.
 */
namespace SecureMail
{
	class Consts
	{
		/// <summary>
		/// Log joins this with ProductName and "Logs" to build its log folder under the user data
		/// location.
		/// </summary>
		internal static string CompanyName = "LorbeRa";
		internal static string CompanyURL = "www.lorbera.com";
		internal static string SettingsKey = @"Software\LorbeRa\SecureMail";
		internal static string ScanFoldersSerializeFile = @"msettings.bin";
		internal static string SentMailSerializeFile = @"sentitems.bin";
		internal static string OptionsSerializeFile = @"options.bin";
		internal static string DataDir = "Data";
		internal static string UserPropertyToSearch = "searchID";
		internal static string UserPropertyForwarded = "spForwarded";
		internal static string ProductName = "SecureMail";
		internal static string HelpUrl = "https://lorbera.com/resources.html";
		/// <summary>
		/// 0x400 is the Windows WM_USER base, so this is the private message 14 above it.
		/// </summary>
		internal static uint WM_SP_COMMAND = 0x400 + 14;
		internal static string msgDeleteItemConfirm = "Are you sure you want to delete this item?";
	}
}
