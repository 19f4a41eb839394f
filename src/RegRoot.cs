namespace WelvaVan
{
	/// <summary>
	/// Registry root keys of Windows CE, as passed to the coredll.dll registry calls.
	/// </summary>
	public enum RegRoot : uint
	{
		HKEY_CLASSES_ROOT = 0x80000000,
		HKEY_CURRENT_USER = 0x80000001,
		HKEY_LOCAL_MACHINE = 0x80000002,
		HKEY_USERS = 0x80000003
	}
}
