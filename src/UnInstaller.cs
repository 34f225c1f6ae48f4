using System;
using System.IO;
using Microsoft.Win32;

namespace InstallTemplates
{
	/// <summary>
	/// Takes out what Installer puts in: the VS .NET 2003 wizards, the item templates of VS 2005 to
	/// 2015 and the Express editions, and the assembly folders. The GAC entries stay.
	/// </summary>
	internal class UnInstaller
	{
		// Each template as InstallWiz_2005_2008_2010 writes it: its folder under ItemTemplates and
		// the zip's name. The first two are all that the Windows Desktop Express edition gets.
		private static readonly string[][] templates =
		{
			new string[] { @"\CSharp", @"\csDataReports.zip" },
			new string[] { @"\VisualBasic", @"\vbDataReports.zip" },
			new string[] { @"\Web\CSharp", @"\cswebDataReports.zip" },
			new string[] { @"\Web\VisualBasic", @"\vbwebDataReports.zip" },
		};
		private static readonly string[][] winTemplates = { templates[0], templates[1] };
		// The C# and VB Express editions get their one zip straight in ItemTemplates.
		private static readonly string[][] csExpressTemplates = { new string[] { "", templates[0][1] } };
		private static readonly string[][] vbExpressTemplates = { new string[] { "", templates[1][1] } };

		internal void UnInstall(bool calledByInstaller)
		{
			// As in InstallWiz, an exception from any step is not caught here: it ends the remaining
			// steps and goes on to frmInstaller.
			string vs2003Dir = Installer.vs2003GetPath();
			DeleteDirectory(vs2003Dir + @"\VC#\VC#Wizards\CSharpAddDataReportsWiz");
			DeleteFile(vs2003Dir + @"\VC#\CSharpProjectItems\CSharpAddDataReportsWiz.vsz");
			DeleteFile(vs2003Dir + @"\VC#\CSharpProjectItems\LocalProjectItems\DataReports.vsdir");
			DeleteFile(vs2003Dir + @"\VC#\CSharpProjectItems\WebProjectItems\DataReports.vsdir");
			DeleteDirectory(vs2003Dir + @"\Vb7\VBWizards\DataReports");
			DeleteFile(vs2003Dir + @"\Vb7\VBProjectItems\DataReports.vsz");
			DeleteFile(vs2003Dir + @"\Vb7\VBProjectItems\Local Project Items\DataReports.vsdir");
			DeleteFile(vs2003Dir + @"\Vb7\VBProjectItems\Web Project Items\DataReports.vsdir");

			Installer.SetDefaultPaths();
			string[] vsVersions = { "8.0", "9.0", "10.0", "11.0", "12.0", "14.0" };
			string[] defPaths = { Installer.defPathVS2005, Installer.defPathVS2008, Installer.defPathVS2010,
				Installer.defPathVS2012, Installer.defPathVS2013, Installer.defPathVS2015 };
			for (int i = 0; i < vsVersions.Length; i++)
			{
				string path = Installer.GetInstallDir("VisualStudio", vsVersions[i], defPaths[i]);
				UnInstall(path, "", templates, @"\devenv.exe");
				// The Express editions of 2005 to 2010 have IDE folders of their own; those of
				// 2012 and later sit under the Visual Studio folder.
				if (i < 3)
				{
					UnInstall(Installer.GetInstallDir("VCSExpress", vsVersions[i], defPaths[i]), @"\VCSExpress", csExpressTemplates, @"\VCSExpress.exe");
					UnInstall(Installer.GetInstallDir("VBExpress", vsVersions[i], defPaths[i]), @"\VBExpress", vbExpressTemplates, @"\VBExpress.exe");
					UnInstall(Installer.GetInstallDir("VWDExpress", vsVersions[i], defPaths[i]), @"\VWDExpress", templates, @"\VWDExpress.exe");
				}
				else
				{
					UnInstall(path, @"\WDExpress", templates, @"\WDExpress.exe");
					UnInstall(path, @"\VWDExpress", templates, @"\VWDExpress.exe");
					UnInstall(path, @"\VSWinExpress", winTemplates, @"\VSWinExpress.exe");
				}
			}

			DeleteAssemblyFolders(Installer.GetRootDir());
		}

		/// <summary>
		/// Deletes the edition's template zips where install writes them (in a "Reporting"
		/// subfolder when it exists), then has the IDE rebuild its template cache.
		/// </summary>
		private static void UnInstall(string path, string edition, string[][] editionTemplates, string exe)
		{
			if (path != null && Directory.Exists(path))
			{
				try
				{
					foreach (string[] template in editionTemplates)
					{
						DeleteFile(Installer.TemplateDir(path + edition + @"\ItemTemplates" + template[0]) + template[1]);
					}
					Installer.InstallTemplates(path + exe);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Undoes RegisterAssemblyFolders for the root: its copy folder with its contents, and its
		/// AssemblyFolders keys, where they are.
		/// </summary>
		internal static void DeleteAssemblyFolders(string drRootDir)
		{
			string path = Installer.GetAssemblyFolder(drRootDir);
			if (path == null)
			{
				return;
			}
			DeleteDirectory(path);
			using (RegistryKey localMachine = Registry.LocalMachine)
			{
				for (int i = 0; i < Installer.versions.Length; i++)
				{
					localMachine.DeleteSubKey(string.Format(Installer.strSubKeyFormat, i + 1, Installer.versions[i]), false);
				}
			}
		}

		private static void DeleteDirectory(string dir)
		{
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
		}

		private static void DeleteFile(string file)
		{
			if (File.Exists(file))
			{
				File.Delete(file);
			}
		}
	}
}
