/*
 * One field of a tracking-system script; UpdateScript appends the Format result as a line.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	internal interface ITRScriptItem
	{
		int UpdateScript(System.Text.StringBuilder sb);
		
		string Format();
		
		string ItemFieldName
		{
			get;
			set;
		}
		
		char    ItemDataSeparator
		{
			get;
		}		
		
		string ItemFieldValue
		{
			get;
			set;
		}		
		
	}
}
