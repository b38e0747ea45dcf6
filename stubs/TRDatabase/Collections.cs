/*
 * Stand-in for the tracking system's object server: the collections of items, fields and
 * abbreviations below an element of the database file, counted and enumerated from index 0.
 */
namespace Pelvevel.DevPartner.Shared.TRDatabase
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	public abstract class Collection<T>
	{
		protected readonly List<T> _members;

		internal Collection(XElement owner, string elementName, Func<XElement, T> create)
		{
			_members = owner.Elements(elementName).Select(create).ToList();
		}

		public int Count() => _members.Count;
		public object _NewEnum => ((IEnumerable)_members).GetEnumerator();
	}

	public class Items : Collection<Item>
	{
		internal Items(XElement type) : base(type, "item", element => new Item(element))
		{
		}

		public Item Item(int index) => _members[index];
	}

	public class Fields : Collection<Field>
	{
		internal Fields(XElement item) : base(item, "field", element => new Field(element))
		{
		}
	}

	public class Abbreviations : Collection<Abbreviation>
	{
		internal Abbreviations(XElement owner) : base(owner, "abbreviation", element => new Abbreviation(element))
		{
		}
	}
}
