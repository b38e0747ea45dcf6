/*
 * Base for the decorators that turn a wrapped script item into one script line. Subclasses
 * override Format, and UpdateScript appends that line plus a newline. The name and value accessors
 * forward to the wrapped item, so any change a subclass makes to the value persists there.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	/// <summary>
	/// Summary description for TRScriptItemDecorator.
	/// </summary>
	internal abstract class TRScriptItemDecorator : ITRScriptItem
	{
		protected TRScriptItemDecorator(ITRScriptItem decoratedObject, int maxFieldLength)
		{
			_decoratedObject = decoratedObject;
			_maxFieldLength = maxFieldLength;
		}
		
		public virtual string Format()
		{
			throw new System.NotSupportedException("You cannot call TRScriptItemDecorator.Format directly. It is to be overridden in derived classes!");
		}

		public int UpdateScript(System.Text.StringBuilder sb)
		{
			if(null == sb)
			{
				return 0;
			}
			// The return value counts every character appended, newline included: a formatted line
			// of 12 characters adds 13.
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
				return _decoratedObject.ItemFieldName;
			}
			set
			{
				_decoratedObject.ItemFieldName = value;
			}
		}
		
		public char ItemDataSeparator
		{
			get
			{
				return _decoratedObject.ItemDataSeparator;
			}
		}
		
		
		public string ItemFieldValue
		{
			get
			{
				return _decoratedObject.ItemFieldValue;
			}
			set
			{
				_decoratedObject.ItemFieldValue = value;
			}
		}
		
		
		/// <summary>
		/// Length limit chosen by each subclass. Only the notepad decorator enforces it; the others
		/// use it only as the builder's initial capacity.
		/// </summary>
		protected int _maxFieldLength;
		protected static readonly char PICSCRIPT_ITEM_STRING_FIELD_DELIMITER;
		protected ITRScriptItem _decoratedObject;
		
		static TRScriptItemDecorator()
		{
			PICSCRIPT_ITEM_STRING_FIELD_DELIMITER = '"';
		}

	}
}
