using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace InstallTemplates.Tests
{
	/// <summary>
	/// Runs the built program as a process, from a temporary copy of its output folder, with a
	/// temporary registry and HOME, and the stand-ins of stubs/ in place of the IDEs and gacutil.
	/// </summary>
	public class InstallTemplatesTests : IDisposable
	{
		private const string LocalMachine = "reg/LocalMachine";
		private const string CurrentUser = "home/.mono/registry/CurrentUser";
		private static readonly string repoDir = Metadata("RepoDir");
		// Each VS .NET 2003 file that install writes: its source in src/ and where it goes.
		private static readonly string[][] vs2003Files =
		{
			new string[] { "vs2003cs/default.js", "VC#/VC#Wizards/CSharpAddDataReportsWiz/Scripts/1033/default.js" },
			new string[] { "vs2003cs/NewDataReport.cs", "VC#/VC#Wizards/CSharpAddDataReportsWiz/Templates/1033/NewDataReport.cs" },
			new string[] { "vs2003cs/Templates.inf", "VC#/VC#Wizards/CSharpAddDataReportsWiz/Templates/1033/Templates.inf" },
			new string[] { "vs2003cs/CSharpAddDataReportsWiz.vsz", "VC#/CSharpProjectItems/CSharpAddDataReportsWiz.vsz" },
			new string[] { "vs2003cs/DataReports.vsdir", "VC#/CSharpProjectItems/LocalProjectItems/DataReports.vsdir" },
			new string[] { "vs2003cs/default.js", "Vb7/VBWizards/DataReports/Scripts/1033/default.js" },
			new string[] { "vs2003vb/NewDataReport.vb", "Vb7/VBWizards/DataReports/Templates/1033/NewDataReport.vb" },
			new string[] { "vs2003vb/Templates.inf", "Vb7/VBWizards/DataReports/Templates/1033/Templates.inf" },
			new string[] { "vs2003vb/DataReports.vsz", "Vb7/VBProjectItems/DataReports.vsz" },
			new string[] { "vs2003vb/DataReports.vsdir", "Vb7/VBProjectItems/Web Project Items/DataReports.vsdir" },
		};
		private readonly string dir = Path.Combine(Path.GetTempPath(), "InstallTemplatesTest-" + Guid.NewGuid().ToString("N"));
		private readonly Dictionary<string, string> environment = new Dictionary<string, string>();

		public InstallTemplatesTests()
		{
			string app = Path.Combine(dir, "app");
			Directory.CreateDirectory(app);
			foreach (string file in Directory.GetFiles(Metadata("AppDir")))
			{
				File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
			}
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		[Fact]
		public void Install_Vs2003_WritesTheEmbeddedWizards()
		{
			string vs2003 = Vs2003();
			Directory.CreateDirectory(vs2003 + "/VC#/VC#Wizards");
			Directory.CreateDirectory(vs2003 + "/VC#/CSharpProjectItems/LocalProjectItems");
			Directory.CreateDirectory(vs2003 + "/Vb7/VBWizards");
			Directory.CreateDirectory(vs2003 + "/Vb7/VBProjectItems/Web Project Items");

			Assert.Equal(0, Run());

			foreach (string[] file in vs2003Files)
			{
				Assert.Equal(File.ReadAllBytes(repoDir + "/src/" + file[0]), File.ReadAllBytes(vs2003 + "/" + file[1]));
			}
			// An item file is written only where its folder is there.
			Assert.False(Directory.Exists(vs2003 + "/VC#/CSharpProjectItems/WebProjectItems"));
			Assert.False(Directory.Exists(vs2003 + "/Vb7/VBProjectItems/Local Project Items"));

			// A file where the wizard's folder goes fails the install, and the exit code tells.
			Directory.Delete(vs2003 + "/VC#/VC#Wizards/CSharpAddDataReportsWiz", true);
			Lay(vs2003 + "/VC#/VC#Wizards/CSharpAddDataReportsWiz");
			Assert.Equal(1, Run());
		}

		[Fact]
		public void Install_Ide_WritesTheTemplateZipsAndRebuildsTheCache()
		{
			// VS 2008 found through VS90COMNTOOLS, with a Reporting folder under CSharp.
			string vs2008 = Ide("vs2008", "devenv.exe");
			environment["VS90COMNTOOLS"] = dir + "/vs2008/Common7/Tools/";
			Folders(vs2008 + "/ItemTemplates/", "CSharp/Reporting", "VisualBasic", "Web/CSharp", "Web/VisualBasic");
			// VS 2013 found through the per-user 12.0_Config key, with the Windows Desktop Express
			// edition, which gets no web templates.
			string vs2013 = Ide("vs2013", "devenv.exe", "VSWinExpress.exe");
			SetValue(CurrentUser, @"SOFTWARE\Microsoft\VisualStudio\12.0_Config", "InstallDir", "string", vs2013 + "/");
			Folders(vs2013 + "/ItemTemplates/", "CSharp", "VisualBasic");
			Folders(vs2013 + "/VSWinExpress/ItemTemplates/", "CSharp", "Web/CSharp");

			Run();

			AssertTemplates(vs2008 + "/ItemTemplates/", Cache(vs2008, "devenv"), "CSharp/Reporting/csDataReports.zip", "VisualBasic/vbDataReports.zip", "Web/CSharp/cswebDataReports.zip", "Web/VisualBasic/vbwebDataReports.zip");
			AssertTemplates(vs2013 + "/ItemTemplates/", Cache(vs2013, "devenv"), "CSharp/csDataReports.zip", "VisualBasic/vbDataReports.zip");
			AssertTemplates(vs2013 + "/VSWinExpress/ItemTemplates/", Cache(vs2013, "VSWinExpress"), "CSharp/csDataReports.zip");
		}

		[Fact]
		public void Install_Gac_RunsGacutilOnlyWhenTheFrameworkFlagIsADword()
		{
			string app = Path.Combine(dir, "app");
			Directory.CreateDirectory(app + "/data");
			File.Copy(repoDir + "/stubs/gacutil.sh", app + "/data/gacutil.exe");
			string[] assemblies = { "ICSharpCode.TextEditor/ICSharpCode.TextEditor.dll", "DOTNET_Framework_2.0/solroRio.SmartUI.Design.dll" };
			foreach (string assembly in assemblies)
			{
				Lay(app + "/bin/SmartUI/" + assembly);
			}
			const string ndp = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

			SetValue(LocalMachine, ndp, "Install", "string", "1");
			Run();
			Thread.Sleep(2000);
			Assert.False(Directory.Exists(app + "/data/gac"));

			SetValue(LocalMachine, ndp, "Install", "int", "1");
			Run();
			WaitFor(() => assemblies.All(assembly => File.Exists(app + "/data/gac/" + Path.GetFileName(assembly))));
		}

		[Fact]
		public void UnInstall_TakesOutWhatInstallPutInAndKeepsTheIdeFolders()
		{
			string vs2003 = Vs2003();
			foreach (string[] file in vs2003Files)
			{
				Lay(vs2003 + "/" + file[1]);
			}
			string vs2008 = Ide("vs2008", "devenv.exe", "VCSExpress.exe");
			environment["VS90COMNTOOLS"] = dir + "/vs2008/Common7/Tools/";
			string[] templates = { "ItemTemplates/CSharp/Reporting/csDataReports.zip", "ItemTemplates/Web/VisualBasic/vbwebDataReports.zip", "VCSExpress/ItemTemplates/csDataReports.zip" };
			foreach (string template in templates)
			{
				Lay(vs2008 + "/" + template);
			}
			Lay(vs2008 + "/ItemTemplates/CSharp/other.zip");
			File.WriteAllText(vs2008 + "/devenv.cache", "CSharp/Reporting/csDataReports.zip\n");

			Run("/u");

			foreach (string file in vs2003Files.Select(file => vs2003 + "/" + file[1]).Concat(templates.Select(template => vs2008 + "/" + template)))
			{
				Assert.False(File.Exists(file), file);
			}
			Assert.False(Directory.Exists(vs2003 + "/VC#/VC#Wizards/CSharpAddDataReportsWiz"));
			Assert.False(Directory.Exists(vs2003 + "/Vb7/VBWizards/DataReports"));
			Assert.True(Directory.Exists(vs2003 + "/VC#/VC#Wizards"));
			Assert.True(Directory.Exists(vs2003 + "/VC#/CSharpProjectItems/LocalProjectItems"));
			Assert.True(Directory.Exists(vs2003 + "/Vb7/VBProjectItems/Web Project Items"));
			Assert.True(Directory.Exists(vs2008 + "/ItemTemplates/CSharp/Reporting"));
			Assert.True(Directory.Exists(vs2008 + "/VCSExpress/ItemTemplates"));
			WaitFor(() => Cache(vs2008, "devenv")() == "CSharp/other.zip");
			WaitFor(() => Cache(vs2008, "VCSExpress")() == "");
		}

		/// <summary>
		/// Starts the program under Mono, waits for its window to close by itself and returns its
		/// exit code.
		/// </summary>
		private int Run(params string[] args)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + dir + "/app/InstallTemplates.exe\" " + string.Join(" ", args));
			info.UseShellExecute = false;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "reg");
			info.EnvironmentVariables["HOME"] = Path.Combine(dir, "home");
			foreach (KeyValuePair<string, string> variable in environment)
			{
				info.EnvironmentVariables[variable.Key] = variable.Value;
			}
			using (Process process = Process.Start(info))
			{
				Assert.True(process.WaitForExit(60000), "the window did not close by itself");
				return process.ExitCode;
			}
		}

		/// <summary>
		/// A VS .NET 2003 folder found through the 7.1 InstallDir key, which names its Common7\IDE.
		/// </summary>
		private string Vs2003()
		{
			string vs2003 = Path.Combine(dir, "vs2003");
			Directory.CreateDirectory(vs2003 + "/Common7/IDE");
			SetValue(LocalMachine, @"SOFTWARE\Microsoft\VisualStudio\7.1", "InstallDir", "string", vs2003 + "/Common7/IDE/");
			return vs2003;
		}

		/// <summary>
		/// An IDE folder, name/Common7/IDE, with the IDE stand-in under each executable's name.
		/// </summary>
		private string Ide(string name, params string[] executables)
		{
			string ide = Path.Combine(dir, name, "Common7", "IDE");
			Directory.CreateDirectory(ide);
			foreach (string executable in executables)
			{
				File.Copy(repoDir + "/stubs/ide.sh", Path.Combine(ide, executable));
			}
			return ide;
		}

		/// <summary>
		/// Mono keeps each registry key as a folder of lower-case names that holds values.xml.
		/// </summary>
		private void SetValue(string hive, string key, string name, string type, string value)
		{
			string folder = Path.Combine(dir, hive, key.ToLowerInvariant().Replace('\\', '/'));
			Directory.CreateDirectory(folder);
			File.WriteAllText(folder + "/values.xml", "<values><value name=\"" + name + "\" type=\"" + type + "\">" + value + "</value></values>");
		}

		/// <summary>
		/// The zips that the IDE stand-in last listed in its cache, sorted, one a line; null while
		/// it has written none.
		/// </summary>
		private static Func<string> Cache(string ide, string executable)
		{
			string cache = Path.Combine(ide, executable + ".cache");
			return () => File.Exists(cache) ? string.Join("\n", File.ReadAllLines(cache).OrderBy(line => line, StringComparer.Ordinal)) : null;
		}

		/// <summary>
		/// Waits for the cache to list exactly these zips, then opens each to its .vstemplate.
		/// </summary>
		private static void AssertTemplates(string itemTemplates, Func<string> cache, params string[] zips)
		{
			WaitFor(() => cache() == string.Join("\n", zips.OrderBy(zip => zip, StringComparer.Ordinal)));
			foreach (string zip in zips)
			{
				using (ZipArchive archive = ZipFile.OpenRead(itemTemplates + zip))
				using (StreamReader reader = new StreamReader(archive.GetEntry(Path.GetFileNameWithoutExtension(zip) + ".vstemplate").Open()))
				{
					Assert.Contains("<VSTemplate Version=\"2.0.0\" Type=\"Item\"", reader.ReadToEnd());
				}
			}
		}

		private static void WaitFor(Func<bool> condition)
		{
			for (int i = 0; i < 300 && !condition(); i++)
			{
				Thread.Sleep(100);
			}
			Assert.True(condition(), "waited 30 s for the stand-in");
		}

		private static void Folders(string root, params string[] folders)
		{
			foreach (string folder in folders)
			{
				Directory.CreateDirectory(root + folder);
			}
		}

		private static void Lay(string file)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, file);
		}

		private static string Metadata(string key)
		{
			return typeof(InstallTemplatesTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(attribute => attribute.Key == key).Value;
		}
	}
}
