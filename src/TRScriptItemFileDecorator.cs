/*
 * Formats a file path field as name, tab and the quoted path, blanking the path when no file
 * exists there.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	/// <summary>
	/// Summary description for TRScriptItemFileDecorator.
	/// </summary>
	internal sealed class TRScriptItemFileDecorator : TRScriptItemDecorator
	{
		internal TRScriptItemFileDecorator(ITRScriptItem decoratedObject)
		: base(decoratedObject, MAX_FIELD_LENGTH)
		{
		}
		
		public override string Format()
		{
			// The cleared value is stored on the wrapped item, so later reads of ItemFieldValue
			// also return an empty string. The 260 limit only sizes the builder.
			if(!System.IO.File.Exists(_decoratedObject.ItemFieldValue))
			{
				_decoratedObject.ItemFieldValue = "";
			}
			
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
		
		
		private static int MAX_FIELD_LENGTH = 260; // from winapi specs.

	}
}
