using System;
using System.Windows.Forms;

namespace WelvaVan
{
	static class Program
	{
		/// <summary>
		/// Arguments: the application server's address, its port and the operator's name.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length < 3)
			{
				Console.Error.WriteLine("Uso: WelvaVan.exe <endereço do servidor> <porta> <operador>");
				return;
			}
			WTSConn conn = new WTSConn(args[0], int.Parse(args[1]), false);
			Application.Run(new FMenu(conn, args[2]));
		}
	}
}
