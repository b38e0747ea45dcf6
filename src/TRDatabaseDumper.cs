/*
 * Writes a debug-output listing of one database type, looked up by name through the Application
 * passed in via App. The listing covers every item of the type, followed by the fields of its
 * first item. Each section is framed by a header and a footer. One shared instance is created
 * lazily, and App must be set on it before DumpDatabaseType produces anything. All text goes
 * through Debug.Write, so it appears only in builds where DEBUG is defined.
 */
using System;
using System.Text;
using System.Collections;
using Pelvevel.DevPartner.Shared.TRDatabase;
using Pelvevel.DevPartner.Shared.TRI;
using Type = Pelvevel.DevPartner.Shared.TRDatabase.Type;

namespace Pelvevel.DevPartner.Shared.TRI
{
	internal sealed class TRDatabaseDumper
	{
		Application _app;
		/// <summary>
		/// Created on the first Instance call and reused by every later call, so an App set by one
		/// caller is seen by all callers.
		/// </summary>
		static TRDatabaseDumper _instance = null;

		internal Application App { set { _app = value; } }

		internal static TRDatabaseDumper Instance()
		{
			// Locking on the type object lets only one of several concurrent first callers
			// construct the instance.
			lock(typeof(TRDatabaseDumper))
			{
				if (_instance == null)
				{
					_instance = new TRDatabaseDumper();
				}
			}

			return _instance;
		}

		private TRDatabaseDumper()
		{
			
		}

		internal void DumpDatabaseType(string typeToDump)
		{
			// With no App set, the dump is skipped silently rather than failing.
			if (_app == null)
				return;
			
			Type theType = _app.GetType(typeToDump);
			// Items are listed before any field data, so the ITEMS section always precedes the
			// Fields section.
			DumpItemsForType(theType);
			Items items = theType.Items();
			if (items.Count() > 0)
			{
				IEnumerator enumerator = items._NewEnum as IEnumerator;
				// The flag lets only the first enumerated item have its fields dumped; the loop
				// still walks the remaining items but writes nothing for them.
				bool bHaveFieldForItem = false;

				while (enumerator.MoveNext())
				{
					Item item = enumerator.Current as Item;
					if (!bHaveFieldForItem)
					{
						DumpFieldsForItem(item);
						bHaveFieldForItem = true;
					}
				}
			}
		}

		private void DumpItemsForType(Type typeToDump)
		{
			Items items = typeToDump.Items();
			
			int itemsCount = items.Count();

			WriteDumpHeader("ITEMS");
			// Items are read by zero-based index from 0 to Count()-1, unlike fields, which are
			// read through the enumerator.
			for (int i=0; i<itemsCount; i++)
			{
				Item item = items.Item(i);
				// Each item gets its own buffer and a separate Debug.Write, so the items appear in
				// the output one after another.
				StringBuilder sb = GetBuffer(2048);
				sb.Append("_DefaultValue: " + item._DefaultValue + Environment.NewLine);
				sb.Append("Default: " + item.Default.ToString() + Environment.NewLine);
				sb.Append("DefaultValue: " + item.DefaultValue + Environment.NewLine);
				sb.Append("Fields: " + item.Fields.Count().ToString() + Environment.NewLine);
				sb.Append("Identifier: " + item.Identifier + Environment.NewLine);
				sb.Append("Modified: " + item.Modified.ToString() + Environment.NewLine);
				sb.Append("Private: " + item.Private.ToString() + Environment.NewLine);
				sb.Append("Template: " + item.Template.ToString() + Environment.NewLine);
				sb.Append("Valid: " + item.Valid.ToString() + Environment.NewLine);
				DumpBuffer(sb);
			}
			WriteDumpFooter("ITEMS");
		}
		private void DumpFieldsForItem(Item itemWithFields)
		{
			Fields itemFields = itemWithFields.Fields;
			IEnumerator enumerator = itemFields._NewEnum as IEnumerator;
			WriteDumpHeader("Fields");
			while (enumerator.MoveNext())
			{
				Field curField = enumerator.Current as Field;

				StringBuilder sb = GetBuffer(2048);
				sb.Append("_DefaultValue: " + curField._DefaultValue + Environment.NewLine);
				sb.Append("AccessLevel: " + curField.AccessLevel.ToString() + Environment.NewLine);
				sb.Append("DefaultValue: " + curField.DefaultValue + Environment.NewLine);
				sb.Append("FieldValid: " + curField.FieldValid.ToString() + Environment.NewLine);
				sb.Append("Abbreviation Count: " + curField.GetAbbreviations.Count().ToString() + Environment.NewLine);
				sb.Append("FieldTagName: " + curField.GetFieldTagName + Environment.NewLine);
				sb.Append("IsAlwaysNew: " + curField.IsAlwaysNew.ToString() + Environment.NewLine);
				sb.Append("IsGroupStart: " + curField.IsGroupStart + Environment.NewLine);
				sb.Append("IsHidden: " + curField.IsHidden + Environment.NewLine);
				sb.Append("IsList: " + curField.IsList + Environment.NewLine);
				sb.Append("IsMail: " + curField.IsMail + Environment.NewLine);
				sb.Append("IsReadOnly: " + curField.IsReadOnly + Environment.NewLine);
				sb.Append("IsRequired: " + curField.IsRequired + Environment.NewLine);
				sb.Append("ItemValid: " + curField.ItemValid + Environment.NewLine);
				sb.Append("LineAbove: " + curField.LineAbove + Environment.NewLine);
				sb.Append("Modified: " + curField.Modified + Environment.NewLine);
				sb.Append("Valid: " + curField.Valid + Environment.NewLine);
				sb.Append("Value: " + curField.Value + Environment.NewLine);
				DumpBuffer(sb);
			}
			WriteDumpFooter("Fields");
		}

		private void DumpBuffer(StringBuilder sb)
		{
			System.Diagnostics.Debug.Write(sb.ToString());
		}

		private StringBuilder GetBuffer(int size)
		{
			return new StringBuilder(size);
		}
		private void WriteBorder(string text)
		{
			StringBuilder sb = GetBuffer(256);
			// The border matches the title's length: "ITEMS" gives "=====", with a newline before
			// it and another after it.
			string border = new string('=', text.Length);
			sb.Append(Environment.NewLine);
			sb.Append(border);
			sb.Append(Environment.NewLine);
			DumpBuffer(sb);
		}

		private void WriteDumpHeader(string title)
		{
			StringBuilder sb = GetBuffer(256);
			// The title text has no newline of its own; the border written next begins with one,
			// so the title ends up on its own line between two borders.
			WriteBorder(title);
			sb.Append(title);
			DumpBuffer(sb);
			WriteBorder(title);
		}
		private void WriteDumpFooter(string title)
		{
			StringBuilder sb = GetBuffer(256);
			WriteBorder(title);
			// The footer uses the same border layout as the header, with "END " put in front of
			// the title.
			sb.Append("END " + title);
			DumpBuffer(sb);
			WriteBorder(title);
		}

		private void DumpTypeAbbrevs(Type typeForAbbrevs)
		{
			Abbreviations abbrevs = typeForAbbrevs.GetAbbreviations;
			if (abbrevs.Count() > 0)
			{
				IEnumerator enumerator = abbrevs._NewEnum as IEnumerator;
				while (enumerator.MoveNext())
				{
					Abbreviation abbrev = enumerator.Current as Abbreviation;
				}
			}
		}
	}
}
