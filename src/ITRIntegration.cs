/*
 * COM contract for the integration bridge implemented by TRIntegration, covering availability
 * checks, login, permission and title queries, defect submission and logoff. Only the
 * three-argument login is part of it; the shorter login overloads are reachable only through the
 * class.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{

    using System;
    using System.Runtime.InteropServices;
    
	// Interface specificaton
	[Guid("212C68B0-2772-4894-B386-D9D3861ECD24")]
	public interface ITRIntegration
	{
		bool IsTrackRecordIntegrationAvailable();
		
		// By product - check for TRI installation keys
		bool IsTrackRecordIntegrationAvailableFor(DPSProductInfo.DPSProdId productId);
		//
		// if forceLoginDialog == true the username and password are ignored and
		// user dialog is displayed.
		bool LoginTrackRecordDatabase(bool forceLoginDialog, string username, string password);
		//
		// Check to see how DP related values are set to determine if user has rights to submit
		// defects.
		bool CanSubmitTrackRecordDefect();

		string CustomDefectName
		{
			get;
		}
		
		void SubmitDefect(ITRDefectData defectData);
		
		bool LogoffAndDetachTrackRecord();
		
		bool IsDatabaseOpen();
	}

}
