/*
 * Stand-in for the tracking system's object server (its in-process COM server), which can't be
 * had here. The database is one XML file whose path is the value Database of
 * HKEY_LOCAL_MACHINE\Software\Pelvevel\TrackRecord, read afresh at each Login. With showDialog,
 * Login asks for the user name and password on the console in place of the system's dialog.
 */
namespace Pelvevel.DevPartner.Shared.TRDatabase
{
	using System;
	using System.Linq;
	using System.Xml.Linq;
	using Microsoft.Win32;

	public class Application
	{
		private XElement _database;
		private XElement _user;

		public bool Login(string userName, string password, bool showDialog)
		{
			if(showDialog)
			{
				Console.Write("User name: ");
				userName = Console.ReadLine();
				Console.Write("Password: ");
				password = Console.ReadLine();
			}
			using(RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Pelvevel\\TrackRecord"))
			{
				string path = null == key ? null : key.GetValue("Database") as string;
				_database = null == path ? null : XDocument.Load(path).Root;
			}
			_user = null == _database ? null : _database.Elements("user").FirstOrDefault(
				user => (string)user.Attribute("name") == userName && (string)user.Attribute("password") == password);
			return null != _user;
		}

		public void Logoff()
		{
			_user = null;
			_database = null;
		}

		public int UserId
		{
			get { return (int)_user.Attribute("id"); }
		}

		public string UserName
		{
			get { return (string)_user.Attribute("name"); }
		}

		public Type GetType(string typeName)
		{
			XElement type = _database.Elements("type").FirstOrDefault(t => (string)t.Attribute("name") == typeName);
			return null == type ? null : new Type(type);
		}
	}
}
