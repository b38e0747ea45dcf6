/*
 * Describes one defect report passed to SubmitDefect: the product and version, description, call
 * stack, session file and whether that file is temporary, a key, and a validity check.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
using System;
using System.Runtime.InteropServices;

	// Interface specificaton
	[Guid("D0CE00D7-C221-4dc3-8B75-FA5F90949CB5")]
	public interface ITRDefectData
	{	
		int ProductId
		{
			get;
			set;
		}
		
		string ProductVersion
		{
			get;
			set;
		}
		
		bool IsTempFile
		{
			get;
			set;
		}
		
		string Description
		{
			get;
			set;
		}
		
		string CallStack
		{
			get;
			set;
		}
		
		string SessionFile
		{
			get;
			set;
		}
		
		string Key
		{
			get;
			set;
		}
		
		bool IsValid();
	}
    	
}
