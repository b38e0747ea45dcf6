/*
 * Stand-in for the tracking system's tr.exe, which can't be had here.
 *   tr.exe <script file>          adds the script's defect as a new item of the type that its Type
 *                                 line names to the database file that the registry names.
 *   tr.exe /register <database>   writes the registry keys that the tracking system's and the
 *                                 integration's installers would, for this folder and database.
 */
namespace Pelvevel.DevPartner.Shared.TRDatabase
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Xml.Linq;
	using Microsoft.Win32;

	internal static class Program
	{
		private const string ProductKey = "Software\\Pelvevel\\TrackRecord";

		// A field a line: the name, a tab, then a value in double quotes (which may run over
		// several lines) or 0x and hex digits.
		private static readonly Regex ScriptLine = new Regex(
			"^(\\w+)\\t(?:\"(.*?)\"|(0x[0-9A-Fa-f]*))\\n(?=\\w+\\t|\\z)", RegexOptions.Multiline | RegexOptions.Singleline);

		private static int Main(string[] args)
		{
			if(2 == args.Length && "/register" == args[0])
			{
				return Register(Path.GetFullPath(args[1]));
			}
			if(1 != args.Length)
			{
				Console.Error.WriteLine("usage: tr.exe <script file> | tr.exe /register <database file>");
				return 2;
			}

			string databasePath;
			using(RegistryKey key = Registry.LocalMachine.OpenSubKey(ProductKey))
			{
				databasePath = null == key ? null : key.GetValue("Database") as string;
			}
			if(null == databasePath || !File.Exists(databasePath))
			{
				Console.Error.WriteLine("tr: no database is registered");
				return 1;
			}

			XDocument database = XDocument.Load(databasePath);
			var fields = ScriptLine.Matches(File.ReadAllText(args[0])).Cast<Match>()
				.Select(line => new { Tag = line.Groups[1].Value, Value = line.Groups[2].Success ? line.Groups[2].Value : line.Groups[3].Value })
				.ToList();
			string typeName = fields.Where(field => "Type" == field.Tag).Select(field => field.Value).FirstOrDefault();
			XElement type = database.Root.Elements("type").FirstOrDefault(t => (string)t.Attribute("name") == typeName);
			if(null == type)
			{
				Console.Error.WriteLine("tr: the database has no type '{0}'", typeName);
				return 1;
			}

			int identifier = type.Elements("item").Select(item => (int?)item.Attribute("Identifier") ?? 0).DefaultIfEmpty(0).Max() + 1;
			type.Add(new XElement("item", new XAttribute("Identifier", identifier),
				fields.Where(field => "Type" != field.Tag).Select(field => new XElement("field", new XAttribute("tag", field.Tag), field.Value))));
			database.Save(databasePath);
			Console.WriteLine("tr: added item {0} to '{1}' in {2}", identifier, typeName, databasePath);
			return 0;
		}

		private static int Register(string databasePath)
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			using(RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
			{
				key.SetValue("InstallDir", folder);
				key.SetValue("Database", databasePath);
			}
			using(RegistryKey key = Registry.LocalMachine.CreateSubKey(
				"Software\\Classes\\CLSID\\{3D1FCAF2-3B91-11D2-9788-006097AB8A7D}\\InprocServer32"))
			{
				key.SetValue("", Path.Combine(folder, "Pelvevel.DevPartner.Shared.TRDatabase.dll"));
			}
			using(RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\Pelvevel\\DevPartner\\TRI\\7.2"))
			{
				key.SetValue("InstallDir", folder);
				key.CreateSubKey("InstalledForDPS").Close();
			}
			return 0;
		}
	}
}
