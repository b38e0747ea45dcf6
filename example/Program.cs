/*
 * The library's example: does a calling product's part and no more. It asks whether the
 * integration is available for Error Detection, logs in (through the login dialog when no user
 * is given), asks for the rights and the custom defect type's title, submits one defect and logs
 * off, printing each answer in turn.
 *   usage: example.exe <description> [<user> <password>]
 */
namespace Pelvevel.DevPartner.Shared.TRI.Example
{
	using System;
	using System.IO;

	/// <summary>
	/// The caller's defect report; valid when it has a description.
	/// </summary>
	public sealed class DefectData : ITRDefectData
	{
		public int ProductId { get; set; }
		public string ProductVersion { get; set; }
		public bool IsTempFile { get; set; }
		public string Description { get; set; }
		public string CallStack { get; set; }
		public string SessionFile { get; set; }
		public string Key { get; set; }

		public bool IsValid()
		{
			return !String.IsNullOrEmpty(Description);
		}
	}

	internal static class Program
	{
		private static int Main(string[] args)
		{
			if(1 != args.Length && 3 != args.Length)
			{
				Console.Error.WriteLine("usage: example.exe <description> [<user> <password>]");
				return 2;
			}

			TRIntegration integration = new TRIntegration();
			Console.WriteLine("IsTrackRecordIntegrationAvailableFor(ErrorDetection): {0}",
				integration.IsTrackRecordIntegrationAvailableFor(DPSProductInfo.DPSProdId.ErrorDetection));
			Console.WriteLine("LoginTrackRecordDatabase: {0}", 3 == args.Length
				? integration.LoginTrackRecordDatabase(false, args[1], args[2])
				: integration.LoginTrackRecordDatabase(true));
			Console.WriteLine("IsDatabaseOpen: {0}", integration.IsDatabaseOpen());
			Console.WriteLine("CanSubmitTrackRecordDefect: {0}", integration.CanSubmitTrackRecordDefect());
			Console.WriteLine("CustomDefectName: {0}", integration.CustomDefectName);

			DefectData defect = new DefectData();
			defect.ProductId = (int)DPSProductInfo.DPSProdId.ErrorDetection;
			defect.ProductVersion = "7.2";
			defect.Key = Guid.NewGuid().ToString();
			defect.Description = args[0];
			defect.CallStack = Environment.StackTrace;
			defect.SessionFile = Path.GetTempFileName();
			defect.IsTempFile = true;
			try
			{
				integration.SubmitDefect(defect);
				Console.WriteLine("SubmitDefect: submitted with key {0}", defect.Key);
			}
			catch(ApplicationException e)
			{
				Console.WriteLine("SubmitDefect: refused: {0}", e.Message);
				File.Delete(defect.SessionFile);
			}

			Console.WriteLine("LogoffAndDetachTrackRecord: {0}", integration.LogoffAndDetachTrackRecord());
			Console.WriteLine("IsDatabaseOpen: {0}", integration.IsDatabaseOpen());
			return 0;
		}
	}
}
