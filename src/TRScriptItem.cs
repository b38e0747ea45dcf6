/*
 * Holds one script field as a name and a value, with a tab as separator. It never formats itself;
 * it is meant to be wrapped by a TRScriptItemDecorator subclass that supplies Format.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	/// <summary>
	/// Summary description for TRScriptItem.
	/// </summary>
	internal class TRScriptItem : ITRScriptItem
	{
		internal TRScriptItem(string itemName, string itemValue)
		{
			_itemFieldName    = itemName;
			_itemValue        = itemValue.Length > 0 ? itemValue : "";
		}
		
		public string Format()
		{
			throw new System.NotSupportedException("TRScriptItem.Format should not be called directly. It is intended to be called by decorator implementations only.");
		}
		
		/// <summary>
		/// Because Format always throws, calling this on an undecorated item throws
		/// NotSupportedException. The one exception is a null sb, which returns 0 without
		/// appending.
		/// </summary>
		public int UpdateScript(System.Text.StringBuilder sb)
		{
			if(null == sb)
			{
				return 0;
			}
		
			int startingSize = sb.Length;
			
				sb.AppendFormat("{0}\n", Format());
			int endingSize = sb.Length;
			
			int retVal = endingSize - startingSize;
			
			return retVal;
		}
		
		public string ItemFieldName
		{
			get
			{
				return _itemFieldName;
			}
			set
			{
				_itemFieldName = value;
			}
		}
		
		public char ItemDataSeparator
		{
			get
			{
				return PICSCRIPT_ITEM_SEPARATOR;
			}
		}
			
		public string ItemFieldValue
		{
			get
			{
				return _itemValue;
			}
			set
			{
				_itemValue = value;
			}
		}
		
		
		private string        _itemFieldName;
		private string        _itemValue;


		
		private static readonly char PICSCRIPT_ITEM_SEPARATOR;
		
		static TRScriptItem()
		{
			// The tab placed between a field's name and its value in every formatted line.
			PICSCRIPT_ITEM_SEPARATOR = '\t';
		}
	}
}
