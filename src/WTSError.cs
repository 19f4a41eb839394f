namespace WelvaVan
{
    using System;
    using System.Net.Sockets;
	
	/// <summary>
	/// Summary description for WTSError.
	/// </summary>
	public class WTSError : ApplicationException
    {
		/// <summary>
		/// Thrown for user-facing checks; callers show its message to staff.
		/// </summary>
		public WTSError( string errMsg):base(errMsg)
		{
		}
	}
}
