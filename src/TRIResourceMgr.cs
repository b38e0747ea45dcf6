/*
 * Wraps a ResourceManager whose base name is the given type's namespace plus its name, loaded from
 * that type's assembly. CreateFromType is the only way to build one.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using System.Resources;

	[ComVisible(false)]
	public sealed class TRIResourceMgr
	{
		public static TRIResourceMgr CreateFromType(System.Type type)
		{
			return new TRIResourceMgr(type);
		}
		
		internal string GetString(string stringResourceName)
		{
			string stringResource = null;
			try
			{
				// Yields null both when the name is absent and when the resource set cannot be
				// found, since that exception is swallowed.
				stringResource = mgr.GetString(stringResourceName);
			}
			catch(MissingManifestResourceException)
			{
			}
			return stringResource;
		}
		
		
		private TRIResourceMgr(System.Type type)
		{
			String resourceFilename = type.Namespace + "." + type.Name;
			mgr = new ResourceManager(resourceFilename, type.Assembly);
		}
		
		private readonly ResourceManager mgr;
		
		
		
	}
}
