/*
 * Reads and writes string values in the Windows CE registry through P/Invoke calls into
 * coredll.dll. RegGetStringValue opens the key, reads the value and closes the handle, and turns
 * any failure into an empty string. RegSetStringValue creates or opens the key, writes the text as
 * ASCII bytes with two trailing nulls and closes it, and lets failures throw. Those two nulls are
 * where the reader cuts the text.
 */
using System;
using System.Runtime.InteropServices;

namespace WelvaVan
{
	/// <summary>
	/// Summary description for CERegister.
	/// </summary>
	public class CERegister
	{
		#region "declare"
		const uint HKEY_CLASSES_ROOT = (0x08000000);
		const uint HKEY_CURRENT_USER = (0x80000001);
		const uint HKEY_LOCAL_MACHINE = (0x80000002);
		const uint HKEY_USERS = (0x80000003);
		const uint HKEY_PERFORMANCE_DATA = (0x80000004);
		const uint HKEY_PERFORMANCE_TEXT = (0x80000050);
		const uint HKEY_PERFORMANCE_NLSTEXT = (0x80000060);
		const uint HKEY_CURRENT_CONFIG = (0x80000005);
		const uint HKEY_DYN_DATA = (0x80000006);
		const int REG_NONE = 0;
		const int REG_SZ = 1;
		const int REG_EXPAND_SZ =  2;
		const int REG_BINARY = 3; 
		const int REG_DWORD_LITTLE_ENDIAN = 4; 
		const int REG_DWORD = 4;
		const int REG_DWORD_BIG_ENDIAN = 5; 
		const int REG_LINK = 6; 
		const int REG_MULTI_SZ = 7;
		const int ERROR_MORE_DATA = 234;
		[DllImport("coredll.dll")]
		static extern int RegCloseKey  (uint key);
		[DllImport("coredll.dll")]
		static extern int RegCreateKeyEx (uint hKey,
			string    lpSubKey,
			uint      Reserved,
			string    lpClass ,
			uint      dwOptions,
			uint      samDesired,
			uint      lpSecurityAttributes,
			ref uint  phkResult ,
			ref uint  lpdwDisposition);
		[DllImport("coredll.dll")]
		static extern int RegOpenKeyEx (uint hKey,
			string lpSubKey,
			uint ulOptions,
			uint samDesired,
			ref uint phkResult);
		[DllImport("coredll.dll")]
		static extern int RegSetValueEx (uint hKey,
			string lpValueName,
			int Reserved,
			int dwType,
			byte[] lpData,
			int    cbData);
		[DllImport("coredll.dll")]
		static extern unsafe int RegQueryValueEx (uint   hKey ,
			string lpValueName ,
			uint    lpReserved,
			out uint    lpType,
			byte* lpData,
			ref uint   lpcbData);
		[DllImport("coredll.dll")]
		static extern int RegDeleteValue (uint hKey,
			string lpValueName);
		[DllImport("coredll.dll")]
		static extern int RegDeleteKey (uint   hKey ,string lpSubKey);
		[DllImport("coredll.dll")]
		static extern int RegFlushKey (uint hKey);
		#region "Métodos de Chave"
		/// <summary>
		/// RegCreateKeyEx opens the key if it exists or creates it. The disposition that reports
		/// which one happened is ignored, and any non-zero status becomes an exception.
		/// </summary>
		private static uint CreateKey(RegRoot root, string Path)
		{
			uint key = 0;
			uint disposition = 0;
			int result= RegCreateKeyEx((uint)root,Path,0,string.Empty,0,0,0,ref key,ref disposition);            
			if (result != 0)
				throw  new System.Exception("Can't create key");
			return key;
		}
		/// <summary>
		/// Unlike CreateKey, a missing key is an error here, so reading never creates a key.
		/// </summary>
		private static uint OpenKey(RegRoot root, string Path)
		{
			uint Key=0;
			int result=RegOpenKeyEx((uint)root,Path,0,0,ref Key);            
			if (result != 0)
				throw new Exception("Can't open key");
			return Key;
		}
		#endregion
		#region "Métodos de Seta"
		private static uint SetStringValue(uint Key,string Name,string Value)
		{
			// Encoding.ASCII gives one byte per character, so Value.Length equals the byte count,
			// and characters outside ASCII are stored as '?'. For "12\0\0" four bytes are written.
			int result = RegSetValueEx(Key,Name,0,REG_SZ,System.Text.Encoding.ASCII.GetBytes(Value),Value.Length); 
			if (result != 0)
				throw new Exception("Can't set value");
			return Key;
		}
		#endregion
		#region "Método GetStringValue"
		private static unsafe string GetStringValue(uint Key,string Name)
		{
			uint cbData=0;
			uint Type=0; //RegSZ
			char[] chValue=null;
			// The first call passes no buffer and only learns the value's type and size in bytes.
			// Its status is not checked; the type check below is what rejects the value.
			RegQueryValueEx(Key,Name,0,out Type,null,ref cbData);
			if (Type!= REG_SZ)
				throw new Exception("The key is not of string value");
			byte[] buffer = new byte[cbData];
			// A zero-size value makes buffer[0] throw, which RegGetStringValue reports as an empty
			// string.
			fixed (byte* lpData = &buffer[0])
			{
				int result=RegQueryValueEx(Key,Name,0,out Type,lpData,ref cbData);
				if (result != 0)
					throw new Exception("Can't get value");
			}

          
			chValue=new char[cbData];
			for (int i=0;i<cbData;i++)
			{                
				chValue[i]=(char)buffer[i];
			}
			string Value=new string(chValue);
			// Cuts at the first double null, so the bytes "12\0\0" give "12". A value that ends
			// with a single null keeps it.
			if (Value.IndexOf("\0\0")>-1)
				Value=Value.Substring(0,Value.IndexOf("\0\0"));
     
			return Value;
		}
		#endregion
		#region "Método RegGetStringValue"        
		public static string RegGetStringValue(RegRoot root,string Path, string Attr)
		{
			uint key = 0;
			string Value;
			try 
			{
				key=OpenKey(root,Path);
				Value=GetStringValue(key,Attr);
				RegCloseKey(key);
				return Value;
			}
			catch (Exception)
			{
				// The handle is closed only if OpenKey succeeded. A missing key, a non-string
				// value or a failed read all return an empty string.
				if (key != 0)
					RegCloseKey(key);
				return "";
			}
		}
		#endregion
		#region "Método RegSetStringValue"
		public static uint RegSetStringValue(RegRoot root,string Path, string Attr, string Value)
		{
			uint Key;
			Key=CreateKey(root,Path);
			// The two nulls appended here are what GetStringValue searches for to find the end of
			// the text.
			Key=SetStringValue(Key,Attr,Value+"\0\0");
			RegCloseKey(Key);
			// The returned handle has already been closed and cannot be used again.
			return Key;
		}
		#endregion
		#endregion
	}
}
