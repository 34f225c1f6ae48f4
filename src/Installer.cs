using System;
using System.IO;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;

namespace InstallTemplates
{
	/// <summary>
	/// Specialized installer for Visual Studio.
	/// </summary>
	internal class Installer
	{
		private Assembly assembly;

		private string vs2003Dir;
		private string drRootDir;

		internal static string defPathVS2005;
		internal static string defPathVS2008;
		internal static string defPathVS2010;
		internal static string defPathVS2012;
		internal static string defPathVS2013;
		internal static string defPathVS2015;
		private static string defPathProgramFiles;

		// The AssemblyFolders keys that RegisterAssemblyFolders writes and
		// UnInstaller.DeleteAssemblyFolders removes.
		internal const string strSubKeyFormat = @"SOFTWARE\Microsoft\.NETFramework\AssemblyFolders\DataReports.NETv6.4_s{0}_Framework_{1}";
		internal static readonly string[] versions = { "2.0", "1.1", "3.5", "4.0", "4.5" };

		internal void InstallWiz(bool calledByInstaller)
		{
			// An exception from any step ends the remaining steps and goes on to frmInstaller,
			// so a failure in the 2003 step skips the later IDE and GAC steps. drRootDir
			// is the startup path cut before the first "\Installer", so C:\X\Installer\Setup gives
			// C:\X; without that text the whole path is kept.
			//Install VS2003
			drRootDir = GetRootDir();
			// Must be set before the 2003 steps, because Install(string,...) reads its
			// embedded resources through this field.
			assembly = Assembly.GetExecutingAssembly();
			// Never null: any registry problem falls back to the default Program Files folder.
			vs2003Dir = vs2003GetPath();
			Installcs2003Wiz(vs2003Dir);
			Installvb2003Wiz(vs2003Dir);

			InstallWiz_2005_2008_2010();

			RegisterAssemblyFolders();
		
			// Runs last and relies on drRootDir set above.
			InstallGAC();
		}

		/// <summary>
		/// The root that install and uninstall work from: the startup path cut before the first
		/// "\Installer".
		/// </summary>
		internal static string GetRootDir()
		{
			return Application.StartupPath.Split(new string[] { "\\Installer" }, StringSplitOptions.None)[0];
		}

		/// <summary>
		/// Copies the bin tree to a folder on the Program Files drive root, then writes one
		/// AssemblyFolders key per framework version. Entry i gets key suffix
		/// s{i+1}_Framework_{version}, so "2.0" is s1 and "4.5" is s5, and its default value points
		/// to ...\bin\DOTNET_Framework_{version}.
		/// </summary>
		private void RegisterAssemblyFolders()
		{
			const string path_sfx = "\\bin\\DOTNET_Framework_";
			string path;
			string subKey;
			string pathVersion;
			// Without a bin folder under the root, nothing is copied or registered.
			if (drRootDir == null || !Directory.Exists(drRootDir + @"\bin"))
			{
				return;
			}
			path = GetAssemblyFolder(drRootDir);
			if (path == null)
			{
				return;
			}
			if (Directory.Exists(path))
			{
				// An earlier copy is removed through UnInstaller before copying again.
				UnInstaller.DeleteAssemblyFolders(drRootDir);
			}
			Directory.CreateDirectory(path);
			path += @"\bin";

			Copy(drRootDir + @"\bin",path);

			path += "\\DOTNET_Framework_";
			RegistryKey localMachine = Registry.LocalMachine;
			try
			{
				for (int i = 0; i < versions.Length; i++)
				{
					subKey = string.Format(strSubKeyFormat, i + 1, versions[i]);
					pathVersion = path + versions[i];
					// CreateSubKey opens the key if it exists, so re-running overwrites the
					// default value instead of failing.
					RegistryKey key = localMachine.CreateSubKey(subKey);
					try
					{
						key.SetValue(null, pathVersion);
					}
					finally
					{
						if (key != null)
						{
							key.Dispose();
						}
					}
				}
			}
			finally
			{
				if (localMachine != null)
				{
					localMachine.Dispose();
				}
			}
		}

		/// <summary>
		/// The folder on the Program Files drive root that the root's bin tree is copied to, or
		/// null when the root holds no "DataReports.NET".
		/// </summary>
		internal static string GetAssemblyFolder(string drRootDir)
		{
			const string strSubWizSFX = "DataReports.NET";
			int x = drRootDir.IndexOf(strSubWizSFX);
			// A match at index 0 is rejected as well, so the suffix must follow at least one
			// character of the root path.
			if (x <= 0)
			{
				return null;
			}
			string strWizSubFolder = drRootDir.Substring(x).TrimEnd();
			// GetDirectoryRoot turns the Program Files path into its drive root, such as "C:\", so
			// the folder below sits directly on that drive.
			string path = Directory.GetDirectoryRoot(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
			path += @"solroRio Ltd.NET\" + strWizSubFolder;
			return path;
		}

		public static void Copy(string sourceDirectory, string targetDirectory)
		{
			DirectoryInfo diSource = new DirectoryInfo(sourceDirectory);
			DirectoryInfo diTarget = new DirectoryInfo(targetDirectory);
			
			CopyAll(diSource, diTarget);
		}

		/// <summary>
		/// Recursive copy that overwrites files of the same name and leaves extra files already in
		/// the target in place. An empty source still creates the target folder.
		/// </summary>
		public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
		{
			if (Directory.Exists(target.FullName) == false)
			{
				Directory.CreateDirectory(target.FullName);
			}

			foreach (FileInfo fi in source.GetFiles())
			{
				fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
			}

			foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
			{
				DirectoryInfo nextTargetSubDir =
				target.CreateSubdirectory(diSourceSubDir.Name);
				CopyAll(diSourceSubDir, nextTargetSubDir);
			}
		}

		/// <summary>
		/// Runs only when gacutil, both assemblies and a supported framework are all present. Both
		/// gacutil runs are started without waiting, so they may still be running when this
		/// returns, and the second starts whatever the first does.
		/// </summary>
		private void InstallGAC()
		{
			try
			{
				const string strGacUtil = @"\data\gacutil.exe";
				const string strTextEditor = @"\bin\SmartUI\ICSharpCode.TextEditor\ICSharpCode.TextEditor.dll";
				const string strSUI = @"\bin\SmartUI\DOTNET_Framework_2.0\solroRio.SmartUI.Design.dll";

				string fileGacUtil = drRootDir + strGacUtil;
				string strTextEditor_path = drRootDir + strTextEditor;
				string param_TextEditor = "/i \"" + strTextEditor_path + "\"";
				string strSUI_path = drRootDir + strSUI;
				string param_SUI = "/i \"" + strSUI_path + "\"";
				if (File.Exists(fileGacUtil) &&
					File.Exists(strTextEditor_path) &&
					File.Exists(strSUI_path) &&
					CanInstallGAC())
				{
					Process proc = new Process();
					proc.EnableRaisingEvents = false;
					ProcessStartInfo procStartInfo = new ProcessStartInfo();
					procStartInfo.FileName = fileGacUtil;
					procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
					procStartInfo.Arguments = param_TextEditor;
					// With shell execute, WindowStyle Hidden hides the window; CreateNoWindow
					// applies only when shell execute is off.
					procStartInfo.UseShellExecute = true;
					procStartInfo.CreateNoWindow = true;
					proc.StartInfo = procStartInfo;
					try
					{
						proc.Start();
					}
					catch
					{
					}

					Process proc1 = new Process();
					proc1.EnableRaisingEvents = false;
					ProcessStartInfo procStartInfo1 = new ProcessStartInfo();
					procStartInfo1.FileName = fileGacUtil;
					procStartInfo1.WindowStyle = ProcessWindowStyle.Hidden;
					procStartInfo1.Arguments = param_SUI;
					procStartInfo1.UseShellExecute = true;
					procStartInfo1.CreateNoWindow = true;
					proc1.StartInfo = procStartInfo1;
					try
					{
						proc1.Start();
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Checks newest framework first and stops at the first whose Install value is 1.
		/// </summary>
		private static bool CanInstallGAC()
		{
			const string baseSubKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\";
			if (CanInstallGAC(baseSubKey + @"v4\Full", "Install", 1))
			{
				return true;
			}
			if (CanInstallGAC(baseSubKey + @"v3.5", "Install", 1))
			{
				return true;
			}
			if (CanInstallGAC(baseSubKey + @"v3.0", "Install", 1))
			{
				return true;
			}
			if (CanInstallGAC(baseSubKey + @"v2.0.50727", "Install", 1))
			{
				return true;
			}
			return false;
		}

		private static bool CanInstallGAC(string subKey, string name, object data)
		{
			try
			{
				RegistryKey key = null;
				using (RegistryKey HKEYLocalMachine = Registry.LocalMachine)
				{
					try
					{
						key = HKEYLocalMachine.OpenSubKey(subKey);
						if (key != null)
						{
							object value = key.GetValue(name);
							key.Close();
							// A DWORD comes back as a boxed int, which equals the boxed 1; the
							// same digit stored as a string does not match.
							if (value != null && value.Equals(data))
							{
								return true;
							}
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
			return false;
		}

		#region VS2003
		/// <summary>
		/// Installs C# wizard
		/// </summary>
		/// <param name="vsDir">Directory name</param>
		private void Installcs2003Wiz(string vsDir)
		{
			// use full path name
			string fullPath = vsDir + @"\VC#";
			// make sure directory exists
			if (Directory.Exists(fullPath) == true)
			{
				FileIOPermission perm = new FileIOPermission(FileIOPermissionAccess.Write, fullPath);
				// A failed demand throws; it is not caught here, so it ends InstallWiz's remaining
				// steps.
				perm.Demand();
				// VStudio\\VC#\\VC#Wizards\\CSharpAddDataReportsWiz\\Scripts\\1033\\default.js
				if (Directory.Exists(fullPath + "\\VC#Wizards") == true)
				{
					// Wizard files pass true, so their folders are created when missing; the
					// project item entries below pass false and are written only where the folder
					// already exists.
					Install("InstallTemplates.vs2003cs.default.js", fullPath + "\\VC#Wizards\\CSharpAddDataReportsWiz\\Scripts\\1033","\\default.js",true);
					Install("InstallTemplates.vs2003cs.NewDataReport.cs", fullPath + "\\VC#Wizards\\CSharpAddDataReportsWiz\\Templates\\1033","\\NewDataReport.cs",true);
					Install("InstallTemplates.vs2003cs.Templates.inf", fullPath + "\\VC#Wizards\\CSharpAddDataReportsWiz\\Templates\\1033","\\Templates.inf",true);
				}
				// \\\\VC#\\CSharpProjectItems\\CSharpAddDataReportsWiz.vsz
				Install("InstallTemplates.vs2003cs.CSharpAddDataReportsWiz.vsz", fullPath + "\\CSharpProjectItems","\\CSharpAddDataReportsWiz.vsz",false);
				// The same vsdir resource goes into both the local and the web item folders.
				Install("InstallTemplates.vs2003cs.DataReports.vsdir", fullPath + "\\CSharpProjectItems\\LocalProjectItems","\\DataReports.vsdir",false);
				Install("InstallTemplates.vs2003cs.DataReports.vsdir", fullPath + "\\CSharpProjectItems\\WebProjectItems","\\DataReports.vsdir",false);
			}
		}
		/// <summary>
		/// Installs VB.NET wizard
		/// </summary>
		/// <param name="vsDir">Directory name</param>
		private void Installvb2003Wiz(string vsDir)
		{
			// use full path name
			string fullPath = vsDir + @"\Vb7";
			// make sure directory exists
			if (Directory.Exists(fullPath) == true)
			{
				FileIOPermission perm = new FileIOPermission(FileIOPermissionAccess.Write, fullPath);
				perm.Demand();
				// VStudio\\Vb7\\VBWizards\\DataReports\\Scripts\\1033\\default.js
				if (Directory.Exists(fullPath + "\\VBWizards") == true)
				{
					Install("InstallTemplates.vs2003vb.default.js", fullPath + "\\VBWizards\\DataReports\\Scripts\\1033","\\default.js",true);
					Install("InstallTemplates.vs2003vb.NewDataReport.vb", fullPath + "\\VBWizards\\DataReports\\Templates\\1033","\\NewDataReport.vb",true);
					Install("InstallTemplates.vs2003vb.Templates.inf", fullPath + "\\VBWizards\\DataReports\\Templates\\1033","\\Templates.inf",true);
				}
				Install("InstallTemplates.vs2003vb.DataReports.vsz", fullPath + "\\VBProjectItems","\\DataReports.vsz",false);
				// VisualStudio\\VB7\\VBProjectItems\\\DataReports.vsdir
				Install("InstallTemplates.vs2003vb.DataReports.vsdir", fullPath + "\\VBProjectItems\\Local Project Items","\\DataReports.vsdir",false);
				Install("InstallTemplates.vs2003vb.DataReports.vsdir", fullPath + "\\VBProjectItems\\Web Project Items","\\DataReports.vsdir",false);
			}
		}
		private void Installjs2003Wiz(string vsDir)
		{
			// use full path name
			string fullPath = vsDir + @"\VJ#";
			// make sure directory exists
			if (Directory.Exists(fullPath) == true)
			{
				FileIOPermission perm = new FileIOPermission(FileIOPermissionAccess.Write, fullPath);
				perm.Demand();
				if (Directory.Exists(fullPath + "\\vjsharpwizards") == true)
				{
					Install("InstallTemplates.vs2003js.default.js", fullPath + "\\vjsharpwizards\\VJSharpAddDataReportsWiz\\Scripts\\1033","\\default.js",true);
					Install("InstallTemplates.vs2003js.NewDataReport.jsl", fullPath + "\\vjsharpwizards\\VJSharpAddDataReportsWiz\\Templates\\1033","\\NewDataReport.jsl",true);
					Install("InstallTemplates.vs2003js.Templates.inf", fullPath + "\\vjsharpwizards\\VJSharpAddDataReportsWiz\\Templates\\1033","\\Templates.inf",true);
				}
				Install("InstallTemplates.vs2003js.VJSharpAddDataReportsWiz.vsz", fullPath + "\\VJSharpProjectItems","\\VJSharpAddDataReportsWiz.vsz",false);
				Install("InstallTemplates.vs2003js.DataReports.vsdir", fullPath + "\\VJSharpProjectItems\\localprojectitems","\\DataReports.vsdir",false);
				Install("InstallTemplates.vs2003js.DataReports.vsdir", fullPath + "\\VJSharpProjectItems\\webprojectitems","\\DataReports.vsdir",false);
			}
		}

		/// <summary>
		/// Returns VS 2003 path
		/// </summary>
		/// <returns>VS 2003 path</returns>
		internal static string vs2003GetPath()
		{
			// InstallDir normally points at Common7\IDE, so going up two parents gives the install
			// root: "C:\VS\Common7\IDE\" becomes "C:\VS".
			bool useDefault = true;
			string path = null;
			try
			{
				using (RegistryKey key = Registry.LocalMachine)
				{
					RegistryKey vsKey = key.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\7.1");
					if (vsKey != null)
					{
						path = vsKey.GetValue("InstallDir") as string;
						vsKey.Close();
						if (path != null && path != string.Empty)
						{
							path = path.Trim();
							// The trailing separator is trimmed first so that Parent climbs from
							// IDE.
							path = path.TrimEnd(new char[] { Path.DirectorySeparatorChar });
							if (Directory.Exists(path))
							{
								DirectoryInfo info = new DirectoryInfo(path);
								if ((info.Parent != null) && (info.Parent.Parent != null))
								{
									path = info.Parent.Parent.FullName;
									useDefault = false;
								}
							}
						}
					}
				}
			}
			catch
			{
				useDefault = true;
			}
			if (useDefault || path == null || path == string.Empty)
			{
				path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Microsoft Visual Studio .NET 2003";
			}
			return path;
		}
		#endregion

		/// <summary>
		/// A 64-bit process, or a 32-bit process on 64-bit Windows (PROCESSOR_ARCHITEW6432 set),
		/// gets ProgramFiles(x86); otherwise ProgramFiles. Null if the variable is missing.
		/// </summary>
		private static string ProgramFilesx86()
		{
			if (8 == IntPtr.Size
				|| (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
			{
				return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
			}
			return Environment.GetEnvironmentVariable("ProgramFiles");
		}

		/// <summary>
		/// Turns a tools path into the IDE path: "C:\VS\Common7\Tools\" gives "C:\VS\Common7\IDE\",
		/// matching the last "Tools" in any case. A path without "Tools", or with it at index 0, is
		/// returned unchanged.
		/// </summary>
		private static string GetDefVSIDEPath(string variable)
		{
			if (String.IsNullOrEmpty(variable))
			{
				return null;
			}
			string defPath = Environment.GetEnvironmentVariable(variable);
			if (String.IsNullOrEmpty(defPath))
			{
				return null;
			}
			int index = defPath.LastIndexOf("Tools", System.StringComparison.InvariantCultureIgnoreCase);
			if (index > 0 && index < defPath.Length)
			{
				defPath = defPath.Substring(0, index) + @"IDE\";
			}
			return defPath;
		}

		#region VS2005 and VS2008
		/// <summary>
		/// The static default paths must be filled first, because GetInstallDir reads
		/// defPathProgramFiles.
		/// </summary>
		internal static void SetDefaultPaths()
		{
			defPathVS2005 = GetDefVSIDEPath("VS80COMNTOOLS");
			defPathVS2008 = GetDefVSIDEPath("VS90COMNTOOLS");
			defPathVS2010 = GetDefVSIDEPath("VS100COMNTOOLS");
			defPathVS2012 = GetDefVSIDEPath("VS110COMNTOOLS");
			defPathVS2013 = GetDefVSIDEPath("VS120COMNTOOLS");
			defPathVS2015 = GetDefVSIDEPath("VS140COMNTOOLS");
			defPathProgramFiles = ProgramFilesx86();
		}

		private void InstallWiz_2005_2008_2010()
		{
			SetDefaultPaths();
			//
			// lets get the templates					
			byte[] dr_cs_resData = GetResource("InstallTemplates.vs2005.csDataReports.zip");
			byte[] dr_vb_resData = GetResource("InstallTemplates.vs2005.vbDataReports.zip");
			byte[] dr_cs_web_resData = GetResource("InstallTemplates.vs2005.cswebDataReports.zip");
			byte[] dr_vb_web_resData = GetResource("InstallTemplates.vs2005.vbwebDataReports.zip");

			string[] vsPaths;
			string[] vsPaths_CSExpress;
			string[] vsPaths_VBExpress;
			string[] vsPaths_VWDExpress;
			string[] vsPathsLatest;

			string productName = "VisualStudio";
			// VS 2005
			vsPaths = new string[] 
			{ 
				GetInstallDir(productName, "8.0", defPathVS2005), 	// "VisualStudio","8.0"
				GetInstallDir(productName, "9.0", defPathVS2008),	// "VisualStudio","9.0"
				GetInstallDir(productName, "10.0", defPathVS2010), 	// "VisualStudio","10.0"
			};
			// CS Express 2005,2008
			productName = "VCSExpress";
			// Index i matches versions 8.0, 9.0 and 10.0 in every array, and the loops below rely
			// on exactly three entries.
			vsPaths_CSExpress = new string[] 
			{ 
				GetInstallDir(productName, "8.0",defPathVS2005), 	// "VCSExpress","8.0"
				GetInstallDir(productName, "9.0",defPathVS2008), 	// "VCSExpress","9.0"
				GetInstallDir(productName, "10.0",defPathVS2010), 	// "VCSExpress","10.0"
			};
			// VB Express 2005,2008
			productName = "VBExpress";
			vsPaths_VBExpress = new string[] 
			{ 
				GetInstallDir(productName, "8.0", defPathVS2005), 	// "VBExpress", "8.0"
				GetInstallDir(productName, "9.0", defPathVS2008), 	// "VBExpress", "9.0"
				GetInstallDir(productName, "10.0", defPathVS2010), 	// "VBExpress", "10.0"
			};
			// VWD Express 2005,2008
			productName = "VWDExpress";
			vsPaths_VWDExpress = new string[] 
			{ 
				GetInstallDir(productName, "8.0", defPathVS2005), 	// "VWDExpress", "8.0"
				GetInstallDir(productName, "9.0", defPathVS2008), 	// "VWDExpress", "9.0"
				GetInstallDir(productName, "10.0", defPathVS2010), 	// "VWDExpress", "10.0"
			};
			//
			vsPathsLatest = new string[]
			{ 
				GetInstallDir("VisualStudio", "11.0", defPathVS2012),
				GetInstallDir("VisualStudio", "12.0", defPathVS2013),
				GetInstallDir("VisualStudio", "14.0", defPathVS2015)
			};
			// Loop through VS versions and install the wizard if they are installed
			string path;
			// GetInstallDir always returns a non-empty path, so Directory.Exists is the real
			// filter. The editions under one IDE folder each have their own try, so a failure in
			// one does not skip the next.
			for (int i = 0; i < 3; i++)
			{
				path = vsPathsLatest[i];
				if (path != null && Directory.Exists(path))
				{
					try
					{
						FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Write, path);
						permission.Demand();
						try
						{
							// install CS wizard
							Install(dr_cs_resData, path + @"\ItemTemplates\CSharp", @"\csDataReports.zip");
							// install VB wizard
							Install(dr_vb_resData, path + @"\ItemTemplates\VisualBasic", @"\vbDataReports.zip");
							// install CS web wizard
							Install(dr_cs_web_resData, path + @"\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
							// install VB web wizard
							Install(dr_vb_web_resData, path + @"\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");
							// install the wizards
							InstallTemplates(path + @"\devenv.exe");
						}
						catch
						{
						}
						try
						{
							// install CS wizard
							Install(dr_cs_resData, path + @"\WDExpress\ItemTemplates\CSharp", @"\csDataReports.zip");
							// install VB wizard
							Install(dr_vb_resData, path + @"\WDExpress\ItemTemplates\VisualBasic", @"\vbDataReports.zip");
							// install CS web wizard
							Install(dr_cs_web_resData, path + @"\WDExpress\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
							// install VB web wizard
							Install(dr_vb_web_resData, path + @"\WDExpress\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");
							// install the wizards
							InstallTemplates(path + @"\WDExpress.exe");
						}
						catch
						{
						}
						try
						{
							// install CS wizard
							Install(dr_cs_resData, path + @"\VWDExpress\ItemTemplates\CSharp", @"\csDataReports.zip");
							// install VB wizard
							Install(dr_vb_resData, path + @"\VWDExpress\ItemTemplates\VisualBasic", @"\vbDataReports.zip");
							// install CS web wizard
							Install(dr_cs_web_resData, path + @"\VWDExpress\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
							// install VB web wizard
							Install(dr_vb_web_resData, path + @"\VWDExpress\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");
							// install the wizards
							InstallTemplates(path + @"\VWDExpress.exe");
						}
						catch
						{
						}
						// This edition gets no web templates.
						try
						{
							// install CS wizard
							Install(dr_cs_resData, path + @"\VSWinExpress\ItemTemplates\CSharp", @"\csDataReports.zip");
							// install VB wizard
							Install(dr_vb_resData, path + @"\VSWinExpress\ItemTemplates\VisualBasic", @"\vbDataReports.zip");
							// install the wizards
							InstallTemplates(path + @"\VSWinExpress.exe");
						}
						catch
						{
						}
						permission = null;
					}
					catch
					{
					}
				}
			}
			// Loop through VS2005 versions
			for (int i = 0; i < 3; i++)
			{
				path = vsPaths[i];
				if (path != null && Directory.Exists(path))
				{
					try
					{
						FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Write, path);
						permission.Demand();
						// install CS wizard
						Install(dr_cs_resData, path + @"\ItemTemplates\CSharp", @"\csDataReports.zip");
						// install VB wizard
						Install(dr_vb_resData, path + @"\ItemTemplates\VisualBasic", @"\vbDataReports.zip");
						// install CS web wizard
						Install(dr_cs_web_resData, path + @"\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
						// install VB web wizard
						Install(dr_vb_web_resData, path + @"\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");
						// install the wizards
						InstallTemplates(path + @"\devenv.exe");
						permission = null;
					}
					catch
					{
					}
				}
			}
			// Loop through CS Express versions
			for (int i = 0; i < 3; i++)
			{
				path = vsPaths_CSExpress[i];
				if (path != null && Directory.Exists(path))
				{
					try
					{
						FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Write, path);
						permission.Demand();
						// install CS wizard
						Install(dr_cs_resData, path + @"\VCSExpress\ItemTemplates", @"\csDataReports.zip");
						// install the wizards
						InstallTemplates(path + @"\VCSExpress.exe");
					}
					catch
					{
					}
				}
			}
			// Loop through VB Express versions
			for (int i = 0; i < 3; i++)
			{
				path = vsPaths_VBExpress[i];
				if (path != null && Directory.Exists(path))
				{
					try
					{
						FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Write, path);
						permission.Demand();
						// install VB wizard
						Install(dr_vb_resData, path + @"\VBExpress\ItemTemplates", @"\vbDataReports.zip");
						// install the wizards
						InstallTemplates(path + @"\VBExpress.exe");
					}
					catch
					{
					}
				}
			}
      // Loop through VWD Express versions
			for (int i = 0; i < 3; i++)
			{
				path = vsPaths_VWDExpress[i];
				if (path != null && Directory.Exists(path))
				{
					try
					{
						FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Write, path);
						permission.Demand();
						// install CS wizards
						Install(dr_cs_resData, path + @"\VWDExpress\ItemTemplates\CSharp", @"\csDataReports.zip");
						// install VB wizard
						Install(dr_vb_resData, path + @"\VWDExpress\ItemTemplates\VisualBasic", @"\vbDataReports.zip");
						// install CS web wizard
						Install(dr_cs_web_resData, path + @"\VWDExpress\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
						// install VB web wizard
						Install(dr_vb_web_resData, path + @"\VWDExpress\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");
						// install the wizards
						InstallTemplates(path + @"\VWDExpress.exe");
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// This function installs the new templates in VS 2005/2008.
		/// 
		/// Note:  It's important to run this at least once.  Because of the wayVS 2005/2008 handles
		/// and caches templates, the access controls on these files are left open (i.e. there
		/// is no way to install them in VS 2005/2008 on a system where the user doesn't have 
		/// the Admin role and have everything work as desired.
		/// 
		/// This function should be called at least for an Admin user to enable all users
		/// to use the templates without problems.  A good way to do this is in the maintenance
		/// code when the app is first run with new version installed.
		/// </summary>
		internal static void InstallTemplates(string fileName)
		{
			// A missing executable is skipped silently. "/installvstemplates" has the IDE rebuild
			// its template cache. The process is not awaited, so the rebuild may finish after
			// setup ends.
			if (File.Exists(fileName))
			{
				Process proc = new Process();
				proc.EnableRaisingEvents=false;
				ProcessStartInfo procStartInfo = new ProcessStartInfo();
				procStartInfo.FileName = fileName;
				procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				procStartInfo.Arguments = "/installvstemplates";
				procStartInfo.UseShellExecute = true;
				procStartInfo.CreateNoWindow=true;
				proc.StartInfo = procStartInfo;
				try
				{
					proc.Start();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Installs wizard files by copying raw resource bytes.
		/// </summary>
		/// <param name="resData">Resource data</param>
		/// <param name="dir">Directory name</param>
		/// <param name="file">File name</param>
		private void Install(byte[] resData,string dir,string file)
		{		
			// Never creates folders: null data or a missing folder writes nothing. A "Reporting"
			// subfolder is preferred when it exists.
			bool directoryExistsOrCreated = false;
			// make sure directory exists
			if (Directory.Exists(dir) == true && resData != null)
			{
				dir = TemplateDir(dir);
				directoryExistsOrCreated = true;
			}
			if (directoryExistsOrCreated==true)
			{
				// kill any existing file
				if (File.Exists(dir + file) == true)
					File.Delete(dir + file);
				// CreateNew throws if the file exists, hence the delete above. Write errors are
				// shown to the user and do not stop the caller.
				try
				{
					// open the file
					FileStream fileStream = new FileStream(dir + file,FileMode.CreateNew);
					// write the resource data
					fileStream.Write(resData, 0, resData.Length);
					fileStream.Flush();
					fileStream.Close();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

		/// <summary>
		/// The folder that a template goes into: the "Reporting" subfolder when it exists.
		/// UnInstaller deletes from the same folder.
		/// </summary>
		internal static string TemplateDir(string dir)
		{
			string dir2 = dir + @"\Reporting";
			return Directory.Exists(dir2) ? dir2 : dir;
		}

		/// <summary>
		/// Lookup order: machine registry, then per-user _Config registry, then the
		/// environment-derived IDE path, then a fixed folder under Program Files, so "9.0" falls
		/// back to ...\Microsoft Visual Studio 9.0\Common7\IDE. Any unlisted version gets the "8"
		/// folder name.
		/// </summary>
		internal static string GetInstallDir(string vsProduct, string vsVersion, string defVSIDEPath)
		{
			string installDir = GetVSIDEPath(vsProduct,vsVersion,false);
			if (installDir == null || installDir.Length == 0)
			{
				installDir = GetVSIDEPath(vsProduct,vsVersion,true);
			}
			if (installDir == null || installDir.Length == 0)
			{
				installDir = defVSIDEPath;
			}
			if (installDir == null || installDir.Length == 0)
			{
				installDir = defPathProgramFiles;
				if (vsVersion == "14.0")
				{
					installDir += @"\Microsoft Visual Studio 14.0\Common7\IDE";
				}
				else if (vsVersion == "12.0")
				{
					installDir += @"\Microsoft Visual Studio 12.0\Common7\IDE";
				}
				else if (vsVersion == "11.0")
				{
					installDir += @"\Microsoft Visual Studio 11.0\Common7\IDE";
				}
				else if (vsVersion == "10.0")
				{
					installDir += @"\Microsoft Visual Studio 10.0\Common7\IDE";
				}
				else if (vsVersion == "9.0")
				{
					installDir += @"\Microsoft Visual Studio 9.0\Common7\IDE";
				}
				else 
				{
					installDir += @"\Microsoft Visual Studio 8\Common7\IDE";
				}
			}
			return installDir;
		}

		/// <summary>
		/// Get the Install Dir key from the Registry for a given product and version
		/// </summary>
		/// <param name="vsProduct">VS product. (e.g. either VisualStudio, VCSExpress, VBExpress or VWDExpress)</param>
		/// <param name="vsVersion">Version of VS. For example either "8.0" for VS2005 or "9.0" for VS2008</param>
		/// <param name="useCurrentUser">True for current user settings, false for machine wide setting.</param>
		private static string GetVSIDEPath(string vsProduct, string vsVersion, bool useCurrentUser)
		{
			// Per-user settings sit under the version plus "_Config", such as "10.0_Config".
			// Wow6432Node is tried when the plain key is missing. An empty value is returned as
			// is, and the caller treats it like null.
			string installDir = null;
			try
			{
				RegistryKey vsKey = null;
				if (useCurrentUser)
				{
					vsVersion += "_Config";
				}
				using (RegistryKey key = useCurrentUser ? Registry.CurrentUser : Registry.LocalMachine)
				{
					try
					{
						vsKey = key.OpenSubKey(string.Format(@"SOFTWARE\Microsoft\{0}\{1}", vsProduct, vsVersion));
					}
					catch
					{
					}
					if (vsKey == null)
					{
						try
						{
							vsKey = key.OpenSubKey(string.Format(@"SOFTWARE\Wow6432Node\Microsoft\{0}\{1}", vsProduct, vsVersion));
						}
						catch
						{
						}
					}
					if (vsKey != null)
					{
						installDir = vsKey.GetValue("InstallDir") as string;
						vsKey.Close();
						if (installDir != null && installDir.Length > 0)
						{
							installDir = installDir.Trim();
							installDir = installDir.TrimEnd(new char[] { Path.DirectorySeparatorChar });
						}
					}
				}
			}
			catch
			{
			}
			return installDir;
		}
		#endregion

		#region Utility
		// Installs wizard files
		private void Install(string res,string dir,string file,bool createDir)
		{		
			// With createDir true a missing folder is created; otherwise nothing is written. A failure
			// to read the resource or to write the file is swallowed.
			bool directoryExistsOrCreated = false;
			// make sure directory exists
			if (Directory.Exists(dir) == true)
			{
				directoryExistsOrCreated = true;
			}
			else if(createDir == true)
			{
				Directory.CreateDirectory(dir);
				directoryExistsOrCreated = true;
			}
			if (directoryExistsOrCreated==true)
			{
				// kill any existing file
				if (File.Exists(dir + file) == true)
					File.Delete(dir + file);
				try
				{
					// find the resource
					Stream stream = assembly.GetManifestResourceStream(res);
					// allocate space for the buffer
					byte[] buffer = new byte[stream.Length];
					// read the resource data
					stream.Read(buffer, 0, (int)stream.Length);
					// open the file
					FileStream fileStream = new FileStream(dir + file,FileMode.CreateNew);
					// write the resource data
					fileStream.Write(buffer, 0, buffer.Length);
					fileStream.Flush();
					fileStream.Close();
					stream.Close();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Returns null when the resource is not embedded, so callers must accept null.
		/// </summary>
		private byte[] GetResource(string resName)
		{
			byte[] buffer = null;
			// find the resource
			Stream stream = assembly.GetManifestResourceStream(resName);
			if (stream != null)
			{
				stream.Position = 0;
				// allocate space for the buffer
				buffer = new byte[stream.Length];
				// read the resource data
				stream.Read(buffer, 0, (int)stream.Length);
				stream.Close();
			}
			return buffer;
		}
		#endregion

		public Installer()
		{
		}
	}
}
