/*
 * Exposes a COM-visible dispatch object that answers whether defect-tracking integration can be
 * used for a product, and forwards login, logoff, permission checks, the custom defect title and
 * defect submission to one TRDatabaseMgr created per instance. Installation checks go to
 * TRInstallationInfo, whose answer is fixed after its first call. Every other call depends on the
 * state held by the database manager.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("9A41C5AA-32CE-4645-804A-97A9CA48C4DC")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisibleAttribute(true)]
	public class TRIntegration : ITRIntegration
	{
		private TRDatabaseMgr _trDatabase;

		public TRIntegration()
		{			
			_trDatabase = TRDatabaseMgr.CreateInstance();
		}

		/// <summary>
		/// Returns false no matter what is installed; the per-product overload does the real check.
		/// </summary>
		public bool IsTrackRecordIntegrationAvailable()
		{
			return false;
		}

		public bool IsTrackRecordIntegrationAvailableFor(DPSProductInfo.DPSProdId productId)
		{
            return TRInstallationInfo.VerifyTrackRecordInstallation(productId); 
		}
		

		public bool LoginTrackRecordDatabase(bool forceLoginDialog, string username, string password)
		{
			return _trDatabase.DoLogin(forceLoginDialog, username, password);
		}
		
		/// <summary>
		/// Never forces the dialog; the credentials are passed through unchanged.
		/// </summary>
		public bool LoginTrackRecordDatabase(string username, string password)
		{
			return _trDatabase.DoLogin(false, username, password);
		}
		
		/// <summary>
		/// Sends empty strings as credentials, leaving DoLogin to decide how to log in.
		/// </summary>
		public bool LoginTrackRecordDatabase(bool forceLoginDialog)
		{
			return _trDatabase.DoLogin(forceLoginDialog, "", "");
		}
		
		public bool LogoffAndDetachTrackRecord()
		{
			return _trDatabase.Logoff();
		}
		
		public bool CanSubmitTrackRecordDefect()
		{
			return _trDatabase.CanSubmitDefects();
		}

		public string CustomDefectName
		{
			get
			{
				return _trDatabase.GetDevPartnerCustomDefectTitle();
			}
		}
		

		public void SubmitDefect(ITRDefectData defectData)
		{
			_trDatabase.SubmitDefect(defectData);
		}
		
		public bool IsDatabaseOpen()
		{
			return _trDatabase.IsDatabaseOpen;
		}

		override public String ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
			sb.AppendFormat("TRIntegration");
			return sb.ToString();
		}

		public override Int32 GetHashCode()
		{
			return _trDatabase.GetHashCode();
		}	

		public override bool Equals(object rhs)
		{
			TRIntegration other = rhs as TRIntegration;
			return null != other && _trDatabase == other._trDatabase;
		}
	}
}
