using System;
using System.Windows.Forms;

namespace InstallTemplates
{
	/// <summary>
	/// Starts the wait form: no argument installs, /u uninstalls.
	/// </summary>
	internal class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			bool install = !(args.Length > 0 && args[0] == "/u");
			Application.Run(new frmInstaller(install));
		}
	}
}
