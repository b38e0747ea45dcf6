/*
 * Formats a numeric field as name and tab followed by 0x and the value, without quotes.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	/// <summary>
	/// Summary description for TRScriptItemHexNumberDecorator.
	/// </summary>
	internal sealed class TRScriptItemHexNumberDecorator : TRScriptItemDecorator
	{

		internal TRScriptItemHexNumberDecorator(ITRScriptItem decoratedObject)
		: base(decoratedObject, MAX_FIELD_LENGTH)
		{
		}
		
		public override string Format()
		{
			int sbSizeMax = _decoratedObject.ItemFieldValue.Length < _maxFieldLength ? _decoratedObject.ItemFieldValue.Length : _maxFieldLength;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(sbSizeMax);
			
			// The value is taken as already written in hex digits and is not checked or converted:
			// name Addr with value 1F4 gives Addr, a tab, then 0x1F4. The limit of 10 only sizes
			// the builder.
			sb.AppendFormat("{0}{1}0x{2}",
						_decoratedObject.ItemFieldName, 
						_decoratedObject.ItemDataSeparator,
						_decoratedObject.ItemFieldValue);
			
			return sb.ToString();
		}
		
		
		private static readonly int MAX_FIELD_LENGTH;
		
		
		static TRScriptItemHexNumberDecorator()
		{
			MAX_FIELD_LENGTH = 10;
		}
	}
}
