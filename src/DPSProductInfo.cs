using System;
using System.Runtime.InteropServices;
using Pelvevel.DevPartner.Shared.TRDatabase;


namespace Pelvevel.DevPartner.Shared.TRI
{
	/// <summary>
	/// Holds the product id enumeration used for the id to name mapping
	/// </summary>
	[ComVisible(false)]
	public sealed class DPSProductInfo
	{
		/// <summary>
		/// Used to provide information about the mapping between our Product IDs and the respective Product Names
		/// 
		/// Note: Any changes to dps_product_ids.h must be reflected in the following code.
		/// </summary>
		[ComVisible(true)]
		[Guid("CEA37665-C47D-480a-8F76-FC2121A0F99E")]
		public enum DPSProdId
		{
			Unknown								= -1,
			ErrorDetection						= 0,
			SmartCheck							= 1,
			PerformanceAnalysis					= 2,
			CoverageAnalysis					= 3,
			JCheck								= 4,
			FailSafe							= 5,
			CodeReview							= 6,
			TestPartner							= 7,
			MemoryProfiler						= 8,
			NM_BoundsCheckerSoldAlone			= 9,
			NM_SecurityChecker					= 10,
			NM_FaultAnalysis					= 11,
			NM_DistributedAnalyzer				= 12,
			DPS_DevPartnerStudio                = 13,
			DPS_Product_Max						// used for count only; do not use/eliminate!!
		}
	}


	internal sealed class DPSProductLookup 
	{		
		internal static string GetProductNameFromProductId(DPSProductInfo.DPSProdId idToLookUp)
		{
			if (!ProductExists(idToLookUp))
				return Enum.GetName(typeof(DPSProductInfo.DPSProdId), DPSProductInfo.DPSProdId.Unknown);
			return GetProductNameFormatted(idToLookUp);
		}

		private static string GetProductNameFormatted(DPSProductInfo.DPSProdId idToLookUp)
		{
			string nameFromProductId = Enum.GetName(typeof(DPSProductInfo.DPSProdId), idToLookUp);
			string name = "";

			switch(nameFromProductId)
			{
				case "ErrorDetection":
					name = "Error Detection";
					break;

				case "PerformanceAnalysis":
					name = "Performance Analysis";
					break;

				case "CoverageAnalysis":
					name = "Coverage Analysis";
					break;

				case "CodeReview":
					name = "Code Review";
					break;

				default:
					name = nameFromProductId;
					break;
			}

			return name;
		}

		internal static bool ProductExists(DPSProductInfo.DPSProdId idToLookUp)
		{
			return Enum.IsDefined(typeof(DPSProductInfo.DPSProdId), idToLookUp);
		}
	}
}
