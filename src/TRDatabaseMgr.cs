/*
 * Holds one tracking-system database session through the object server's Application: logs in,
 * fills the process-wide user from TRUserImpl, answers whether defects may be submitted and the
 * custom defect type's title, submits defects as a field script run by tr.exe, and logs off.
 * A failed login leaves it closed.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	using System;
	using Pelvevel.DevPartner.Shared.TRDatabase;
	using Type = Pelvevel.DevPartner.Shared.TRDatabase.Type;

	internal sealed class TRDatabaseMgr
	{
		internal static TRDatabaseMgr CreateInstance()
		{
			return new TRDatabaseMgr();
		}

		private TRDatabaseMgr()
		{
			_user = TRUserImpl.InitTRUser();
		}

		/// <summary>
		/// With forceLoginDialog true, or no user name, the object server's login dialog is shown
		/// and username and password are ignored.
		/// </summary>
		internal bool DoLogin(bool forceLoginDialog, string username, string password)
		{
			if(null == _app)
			{
				_app = new Application();
			}

			bool showDialog = forceLoginDialog || null == username || 0 == username.Length;
			if(!_app.Login(showDialog ? "" : username, showDialog ? "" : password, showDialog))
			{
				_app = null;
				return IsDatabaseOpen;
			}

			_user.UserId = _app.UserId;
			_user.UserName = _app.UserName;
			_user.EnteredById = _app.UserId.ToString("X");
#if DEBUG
			if(null != _app.GetType(DPS_CUSTOM_DEFECT_TYPE))
			{
				TRDatabaseDumper.Instance().App = _app;
				TRDatabaseDumper.Instance().DumpDatabaseType(DPS_CUSTOM_DEFECT_TYPE);
			}
#endif
			return IsDatabaseOpen;
		}

		internal bool Logoff()
		{
			if(!IsDatabaseOpen)
			{
				return false;
			}

			_app.Logoff();
			_user.UserId = -1;
			_user.UserName = "";
			_user.EnteredById = "";
#if DEBUG
			TRDatabaseDumper.Instance().App = null;
#endif
			_app = null;
			return true;
		}

		internal bool IsDatabaseOpen
		{
			get
			{
				return null != _app;
			}
		}

		internal bool CanSubmitDefects()
		{
			return IsDatabaseOpen && _user.IsValid() && null != _app.GetType(DPS_CUSTOM_DEFECT_TYPE);
		}

		internal string GetDevPartnerCustomDefectTitle()
		{
			Type customDefectType = IsDatabaseOpen ? _app.GetType(DPS_CUSTOM_DEFECT_TYPE) : null;
			return null == customDefectType ? "" : customDefectType.Title;
		}

		/// <summary>
		/// Writes the defect as a field script to a temporary file and has tr.exe add it to the
		/// database; the script, and a temporary session file, are deleted once it succeeds.
		/// </summary>
		internal void SubmitDefect(ITRDefectData defectData)
		{
			if(!CanSubmitDefects())
			{
				throw new ApplicationException(_resources.GetString("CannotSubmitDefects"));
			}
			if(null == defectData || !defectData.IsValid())
			{
				throw new ApplicationException(_resources.GetString("InvalidDefectData"));
			}
			string trExePath = TRInstallationInfo.TrackRecordExePath;
			if(0 == trExePath.Length)
			{
				throw new ApplicationException(_resources.GetString("TrackRecordExeMissing"));
			}

			System.Text.StringBuilder script = new System.Text.StringBuilder();
			new TRScriptItemStringDecorator(new TRScriptItem("Type", DPS_CUSTOM_DEFECT_TYPE)).UpdateScript(script);
			new TRScriptItemHexNumberDecorator(new TRScriptItem("EnteredBy", _user.EnteredById)).UpdateScript(script);
			new TRScriptItemStringDecorator(new TRScriptItem("Product",
				DPSProductLookup.GetProductNameFromProductId((DPSProductInfo.DPSProdId)defectData.ProductId))).UpdateScript(script);
			new TRScriptItemStringDecorator(new TRScriptItem("Version", defectData.ProductVersion)).UpdateScript(script);
			new TRScriptItemStringDecorator(new TRScriptItem("Key", defectData.Key)).UpdateScript(script);
			new TRScriptItemNotepadDecorator(new TRScriptItem("Description", defectData.Description)).UpdateScript(script);
			new TRScriptItemNotepadDecorator(new TRScriptItem("CallStack", defectData.CallStack)).UpdateScript(script);
			new TRScriptItemFileDecorator(new TRScriptItem("SessionFile", defectData.SessionFile)).UpdateScript(script);

			string scriptPath = System.IO.Path.GetTempFileName();
			try
			{
				System.IO.File.WriteAllText(scriptPath, script.ToString());
				System.Diagnostics.ProcessStartInfo startInfo =
					new System.Diagnostics.ProcessStartInfo(trExePath, "\"" + scriptPath + "\"");
				startInfo.UseShellExecute = false;
				using(System.Diagnostics.Process trExe = System.Diagnostics.Process.Start(startInfo))
				{
					trExe.WaitForExit();
					if(0 != trExe.ExitCode)
					{
						throw new ApplicationException(String.Format(_resources.GetString("TrackRecordExeFailed"), trExe.ExitCode));
					}
				}
			}
			finally
			{
				System.IO.File.Delete(scriptPath);
			}

			if(defectData.IsTempFile && System.IO.File.Exists(defectData.SessionFile))
			{
				System.IO.File.Delete(defectData.SessionFile);
			}
		}

		private Application _app;
		private readonly ITRUser _user;

		private static readonly string DPS_CUSTOM_DEFECT_TYPE;
		private static readonly TRIResourceMgr _resources;

		static TRDatabaseMgr()
		{
			// The name of the custom defect type in the tracking system's database; its title
			// may differ.
			DPS_CUSTOM_DEFECT_TYPE = "DPS Defect";
			_resources = TRIResourceMgr.CreateFromType(typeof(TRDatabaseMgr));
		}
	}
}
