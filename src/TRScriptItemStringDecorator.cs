/*
 * Formats a short text field as name, tab and the quoted value.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	/// <summary>
	/// Summary description for TRScriptItemStringDecorator.
	/// </summary>
	internal sealed class TRScriptItemStringDecorator : TRScriptItemDecorator
	{
		internal  TRScriptItemStringDecorator(ITRScriptItem decoratedObject)
		: base(decoratedObject, MAX_FIELD_LENGTH)
		{
		}
		
		public override string Format()
		{			
			// The 2048 limit only sets the builder's starting capacity. Longer values are written
			// in full, and quote characters inside the value are not escaped.
			int sbSizeMax = _decoratedObject.ItemFieldValue.Length < _maxFieldLength ? _decoratedObject.ItemFieldValue.Length : _maxFieldLength;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(sbSizeMax);
			sb.AppendFormat("{0}{1}{2}{3}{4}", 
							_decoratedObject.ItemFieldName,
							_decoratedObject.ItemDataSeparator,
							PICSCRIPT_ITEM_STRING_FIELD_DELIMITER,
                            _decoratedObject.ItemFieldValue,
 							PICSCRIPT_ITEM_STRING_FIELD_DELIMITER);
			return sb.ToString();
		}

		
		private static readonly int MAX_FIELD_LENGTH;
		
		static TRScriptItemStringDecorator()
		{
			MAX_FIELD_LENGTH = 2048;
		}

	}
}
