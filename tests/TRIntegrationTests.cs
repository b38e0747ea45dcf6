/*
 * Runs the library's jobs through TRIntegration as a calling product does, against the stand-in
 * object server and tr.exe, with a copy of the sample database registered by tr.exe in a registry
 * of the tests' own. TRInstallationInfo and TRUserImpl keep state for the whole process, so every
 * test lies in this one class and runs alone.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Pelvevel.DevPartner.Shared.TRI.Tests
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml.Linq;
	using Pelvevel.DevPartner.Shared.TRI.Example;
	using Xunit;

	public sealed class Installation : IDisposable
	{
		/// <summary>
		/// Random name under the temp folder, so each run starts from an empty folder; Dispose
		/// deletes it recursively, with the registry files and the database copy inside it.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		public readonly string Database;
		public readonly RegistryUtil TrackRecordKey =
			new RegistryUtil(Microsoft.Win32.RegistryHive.LocalMachine, "Software\\Pelvevel\\TrackRecord");

		public Installation()
		{
			Directory.CreateDirectory(Folder);
			// Set before tr.exe is started, so the child process inherits it and writes its keys
			// into the same registry files that this process reads afterwards.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
			Database = Path.Combine(Folder, "database.xml");
			// Tests submit into this copy, not into the sample next to the binaries; Other.xml is
			// later written into the same folder.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "database.xml"), Database);
			// WaitForExit makes sure /register has written Database and the other keys before any
			// test logs in.
			using(Process register = Process.Start(new ProcessStartInfo(
				Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tr.exe"), "/register \"" + Database + "\"") { UseShellExecute = false }))
			{
				register.WaitForExit();
			}
		}

		public void Dispose()
		{
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// xUnit makes a new instance, and so a new TRIntegration, for each test, while Installation is
	/// built once and shared; Dispose logs off so the process-wide user and session do not carry
	/// into the next test.
	/// </summary>
	public sealed class TRIntegrationTests : IClassFixture<Installation>, IDisposable
	{
		private readonly Installation _installation;
		private readonly TRIntegration _integration = new TRIntegration();

		public TRIntegrationTests(Installation installation)
		{
			_installation = installation;
		}

		public void Dispose()
		{
			// Gives false when the test never logged in or its login failed; the result is ignored
			// here.
			_integration.LogoffAndDetachTrackRecord();
		}

		private void Login()
		{
			// The expected EnteredBy of 0x1A in SubmittedDefectStandsInTheDatabase is this user's
			// id in hex: an id of 26 gives "1A" through ToString("X").
			Assert.True(_integration.LoginTrackRecordDatabase(false, "bob", "bob-pw"));
		}

		private static DefectData NewDefect()
		{
			DefectData defect = new DefectData();
			// CodeReview, so the product lookup gives the "Code Review" that the stored item is
			// checked against.
			defect.ProductId = (int)DPSProductInfo.DPSProdId.CodeReview;
			defect.ProductVersion = "7.2";
			defect.Key = Guid.NewGuid().ToString();
			// The newline and the double quotes must come back unchanged from the database after
			// passing through the script and tr.exe.
			defect.Description = "Handle leaked\nin \"OpenFile\"";
			defect.CallStack = "at Main()";
			// A real temporary file with IsTempFile set: a successful submission deletes it, and a
			// refused one leaves it in place.
			defect.SessionFile = Path.GetTempFileName();
			defect.IsTempFile = true;
			return defect;
		}

		[Fact]
		public void IntegrationIsAvailableWhenInstalled()
		{
			Assert.True(_integration.IsTrackRecordIntegrationAvailableFor(DPSProductInfo.DPSProdId.ErrorDetection));
			Assert.True(_installation.TrackRecordKey.GetBool("Database", true));
		}

		[Fact]
		public void LoginOpensTheDatabaseOnlyForGoodCredentials()
		{
			// With the wrong password the stub finds no user, so DoLogin drops its Application and
			// the database reads as closed.
			Assert.False(_integration.LoginTrackRecordDatabase(false, "bob", "alice-pw"));
			Assert.False(_integration.IsDatabaseOpen());
			Login();
			Assert.True(_integration.IsDatabaseOpen());
		}

		[Fact]
		public void LoginDialogIsShownWhenForcedOrWithoutUserName()
		{
			// Forcing the dialog ignores bob and bob-pw; the stub reads two console lines instead,
			// and alice shows up in the process-wide user.
			Console.SetIn(new StringReader("alice\nalice-pw\n"));
			Assert.True(_integration.LoginTrackRecordDatabase(true, "bob", "bob-pw"));
			Assert.Equal("alice", TRUserImpl.InitTRUser().UserName);
			// No user name also brings up the dialog, and the failed login closes the database
			// even though alice was logged in just before.
			Console.SetIn(new StringReader("bob\nwrong\n"));
			Assert.False(_integration.LoginTrackRecordDatabase(false));
			Assert.False(_integration.IsDatabaseOpen());
		}

		[Fact]
		public void RightsAndTitleNeedAnOpenDatabaseWithTheCustomDefectType()
		{
			Assert.False(_integration.CanSubmitTrackRecordDefect());
			Assert.Equal("", _integration.CustomDefectName);
			Login();
			Assert.True(_integration.CanSubmitTrackRecordDefect());
			Assert.Equal("Custom Defect", _integration.CustomDefectName);

			string otherDatabase = Path.Combine(_installation.Folder, "Other.xml");
			// Renaming the type lets the login succeed while GetType finds no "DPS Defect". The
			// stub reads the registry afresh at each Login, so the new path takes effect without a
			// logoff.
			File.WriteAllText(otherDatabase, File.ReadAllText(_installation.Database).Replace("DPS Defect", "Other Defect"));
			_installation.TrackRecordKey.SetString("Database", otherDatabase);
			try
			{
				Login();
				Assert.False(_integration.CanSubmitTrackRecordDefect());
				Assert.Equal("", _integration.CustomDefectName);
			}
			finally
			{
				// Restored in finally because the key belongs to the shared installation that
				// later tests use.
				_installation.TrackRecordKey.SetString("Database", _installation.Database);
			}
		}

		[Fact]
		public void LogoffClosesTheDatabaseAndResetsTheUser()
		{
			// The second false shows that a logoff leaves nothing for another logoff to close.
			Assert.False(_integration.LogoffAndDetachTrackRecord());
			Login();
			Assert.True(_integration.LogoffAndDetachTrackRecord());
			Assert.False(_integration.IsDatabaseOpen());
			Assert.False(TRUserImpl.InitTRUser().IsValid());
			Assert.False(_integration.LogoffAndDetachTrackRecord());
		}

		[Fact]
		public void LoginDumpsTheCustomDefectType()
		{
			// DoLogin dumps the custom type only in a DEBUG build, so this test expects the
			// library to be built that way and the dump to reach Trace listeners.
			StringWriter dump = new StringWriter();
			TextWriterTraceListener listener = new TextWriterTraceListener(dump);
			Trace.Listeners.Add(listener);
			try
			{
				Login();
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
			// Line ends are normalized only for the multi-line heading; the other checks each lie
			// on a single line.
			Assert.Contains("ITEMS\n=====\n", dump.ToString().Replace(Environment.NewLine, "\n"));
			Assert.Contains("END ITEMS", dump.ToString());
			Assert.Contains("FieldTagName: Product", dump.ToString());
		}

		[Fact]
		public void SubmittedDefectStandsInTheDatabase()
		{
			DefectData defect = NewDefect();
			Login();
			_integration.SubmitDefect(defect);

			// The item is looked up by its random Key, since earlier tests may have added items to
			// the same copy; Single fails unless exactly one item matches.
			XElement item = XDocument.Load(_installation.Database).Descendants("item")
				.Single(i => i.Elements("field").Any(field => field.Value == defect.Key));
			// tr.exe does not store the Type line as a field, so the list starts with EnteredBy,
			// in the order that SubmitDefect writes its lines.
			Assert.Equal(new[] { "EnteredBy=0x1A", "Product=Code Review", "Version=7.2", "Key=" + defect.Key,
					"Description=" + defect.Description, "CallStack=at Main()", "SessionFile=" + defect.SessionFile },
				item.Elements("field").Select(field => field.Attribute("tag").Value + "=" + field.Value));
			Assert.False(File.Exists(defect.SessionFile));
		}

		[Fact]
		public void SubmissionIsRefusedForInvalidDataAClosedDatabaseOrAFailingTrExe()
		{
			DefectData defect = NewDefect();
			Assert.Throws<ApplicationException>(() => _integration.SubmitDefect(defect));
			Login();
			Assert.Contains("not valid", Assert.Throws<ApplicationException>(() => _integration.SubmitDefect(null)).Message);
			defect.Description = "";
			Assert.Throws<ApplicationException>(() => _integration.SubmitDefect(defect));

			defect.Description = "Handle leaked";
			// Once the registry names a missing file, tr.exe exits with 1, which SubmitDefect
			// turns into its failure message; the session stays open because the registry is read
			// only at Login.
			_installation.TrackRecordKey.SetString("Database", _installation.Database + ".missing");
			try
			{
				Assert.Contains("exit code 1", Assert.Throws<ApplicationException>(() => _integration.SubmitDefect(defect)).Message);
			}
			finally
			{
				_installation.TrackRecordKey.SetString("Database", _installation.Database);
			}
			// The session file survives because SubmitDefect deletes it only after tr.exe
			// succeeds.
			Assert.True(File.Exists(defect.SessionFile));
		}

		[Fact]
		public void ScriptLinesFollowTheFieldRules()
		{
			// 32750 characters are kept whole. With one more character the value is cut to 32725
			// and the 25-character marker is added, which again makes 32750.
			string longest = new string('a', 32750);
			Assert.Equal("D\t\"" + longest + "\"", new TRScriptItemNotepadDecorator(new TRScriptItem("D", longest)).Format());
			Assert.Equal("D\t\"" + new string('a', 32725) + "... [remainder truncated]\"",
				new TRScriptItemNotepadDecorator(new TRScriptItem("D", longest + "b")).Format());
			Assert.Equal("S\t\"\"", new TRScriptItemFileDecorator(new TRScriptItem("S", "/no/such/file")).Format());

			StringBuilder script = new StringBuilder();
			// The hex item is written unquoted after 0x, the string item is quoted, and
			// UpdateScript ends each line with \n.
			new TRScriptItemHexNumberDecorator(new TRScriptItem("EnteredBy", "1A")).UpdateScript(script);
			new TRScriptItemStringDecorator(new TRScriptItem("Key", "k 1")).UpdateScript(script);
			Assert.Equal("EnteredBy\t0x1A\nKey\t\"k 1\"\n", script.ToString());
		}
	}
}
