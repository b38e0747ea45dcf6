/*
 * Formats a long free-text field as name, tab and the value in double quotes, first cutting values
 * longer than 32750 characters.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	/// <summary>
	/// Summary description for TRScriptItemNotepadDecorator.
	/// </summary>
	internal sealed class TRScriptItemNotepadDecorator : TRScriptItemDecorator
	{
		internal TRScriptItemNotepadDecorator(ITRScriptItem decoratedObject)
		: base(decoratedObject, MAX_FIELD_LENGTH)
		{
		}
		
		public override string Format()
		{
			// A value of exactly 32750 characters, the most a field holds, is kept whole.
			if(_decoratedObject.ItemFieldValue.Length > _maxFieldLength)
			{
				TruncateData();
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


		
		private void TruncateData()
		{
			// The marker is 25 characters, so n is 32725 and the new value is exactly 32750 long;
			// a 40000-character value keeps its first 32725 characters. The cut is written back to
			// the wrapped item, and a second Format call rebuilds the same text.
			int n = _maxFieldLength - PICSCRIPT_ITEM_NOTEPAD_TRUNCATED_VALUE.Length;
			string truncatedData = _decoratedObject.ItemFieldValue.Substring(0, n);
			truncatedData = truncatedData + PICSCRIPT_ITEM_NOTEPAD_TRUNCATED_VALUE;  
			_decoratedObject.ItemFieldValue = truncatedData;
		}
				
		
		private static readonly int MAX_FIELD_LENGTH;
		private static readonly string PICSCRIPT_ITEM_NOTEPAD_TRUNCATED_VALUE;  
		
		static TRScriptItemNotepadDecorator()
		{
			MAX_FIELD_LENGTH = 32750;
			PICSCRIPT_ITEM_NOTEPAD_TRUNCATED_VALUE = "... [remainder truncated]";

		}

	}
}
