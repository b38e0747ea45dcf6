/*
 * Keeps the logged-in user's id, name and entered-by id in static fields, behind a process-wide
 * instance that InitTRUser hands out under a lock on the type.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	/// <summary>
	/// Summary description for TRUserImpl.
	/// </summary>
	internal sealed class TRUserImpl : ITRUser
	{
		public static ITRUser InitTRUser()
		{
			ITRUser retVal = null;
			lock(typeof(TRUserImpl))
			{
				if (_currentUser == null)
				{
					_currentUser = new TRUserImpl();
				}

				retVal = _currentUser;
			}
			return retVal;
		}
		
		private TRUserImpl()
		{
			_currentUserId = -1;
			_currentUserName = "";
			_assocNameId="";
		}
		
		public bool IsValid()
		{
			// A user counts as valid only after a non-negative id and a non-empty name are set.
			// The constructor's -1 and empty name make it start invalid.
			return (_currentUserId >= 0 && _currentUserName.Length > 0);
		}
		
		public int UserId
		{
			get
			{
				return _currentUserId;
			}
			set
			{
				_currentUserId = value;
			}
		}
		
		public string UserName
		{
			get
			{
				return _currentUserName;
			}
			set
			{
				_currentUserName = value;
			}
		}
		
		public string EnteredById
		{
			get
			{
				return _assocNameId;
			}
			set
			{
				_assocNameId = value;
			}
		}
		
		
		private static ITRUser _currentUser = null;
		private static int _currentUserId;
		private static string _currentUserName;
		private static string _assocNameId;
		
	}
}
