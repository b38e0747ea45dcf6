/*
 * The current user's identity as kept by TRUserImpl; IsValid tells whether the login details are
 * set.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{

	internal interface ITRUser
	{
		
		int UserId
		{
			get;
			set;
		}
		
		string UserName
		{
			get;
			set;
		}

        string EnteredById
        {
            get;
            set;
        }
        
		bool IsValid();
	}

}
