/*
 * Stand-in for the tracking system's object server: a type of the database and its items, fields
 * and abbreviations, each read from its element in the database file. A member that the database
 * does not define reads the attribute of its own name, its type's default when absent.
 */
namespace Pelvevel.DevPartner.Shared.TRDatabase
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Xml.Linq;

	public class Type
	{
		private readonly XElement _element;

		internal Type(XElement element)
		{
			_element = element;
		}

		public string Title
		{
			get { return (string)_element.Attribute("title"); }
		}

		public Items Items()
		{
			return new Items(_element);
		}

		public Abbreviations GetAbbreviations
		{
			get { return new Abbreviations(_element); }
		}

		internal static T Read<T>(XElement element, [CallerMemberName] string name = null)
		{
			XAttribute attribute = element.Attribute(name);
			return null == attribute ? default(T) : (T)Convert.ChangeType(attribute.Value, typeof(T));
		}
	}

	public class Item
	{
		private readonly XElement _element;

		internal Item(XElement element)
		{
			_element = element;
		}

		public Fields Fields => new Fields(_element);
		public string _DefaultValue => Type.Read<string>(_element);
		public bool Default => Type.Read<bool>(_element);
		public string DefaultValue => Type.Read<string>(_element);
		public int Identifier => Type.Read<int>(_element);
		public bool Modified => Type.Read<bool>(_element);
		public bool Private => Type.Read<bool>(_element);
		public bool Template => Type.Read<bool>(_element);
		public bool Valid => Type.Read<bool>(_element);
	}

	public class Field
	{
		private readonly XElement _element;

		internal Field(XElement element)
		{
			_element = element;
		}

		public string GetFieldTagName => (string)_element.Attribute("tag");
		public string Value => _element.Value;
		public Abbreviations GetAbbreviations => new Abbreviations(_element);
		public string _DefaultValue => Type.Read<string>(_element);
		public int AccessLevel => Type.Read<int>(_element);
		public string DefaultValue => Type.Read<string>(_element);
		public bool FieldValid => Type.Read<bool>(_element);
		public bool IsAlwaysNew => Type.Read<bool>(_element);
		public bool IsGroupStart => Type.Read<bool>(_element);
		public bool IsHidden => Type.Read<bool>(_element);
		public bool IsList => Type.Read<bool>(_element);
		public bool IsMail => Type.Read<bool>(_element);
		public bool IsReadOnly => Type.Read<bool>(_element);
		public bool IsRequired => Type.Read<bool>(_element);
		public bool ItemValid => Type.Read<bool>(_element);
		public bool LineAbove => Type.Read<bool>(_element);
		public bool Modified => Type.Read<bool>(_element);
		public bool Valid => Type.Read<bool>(_element);
	}

	public class Abbreviation
	{
		internal Abbreviation(XElement element)
		{
		}
	}
}
