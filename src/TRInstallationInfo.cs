/*
 * Decides once per process whether integration may be used, and keeps the install paths it finds
 * along the way. First it confirms that the integration's version key has a product subkey and a
 * non-empty install directory. Then it confirms that the tracking system's product key exists,
 * that an in-process server is registered under a fixed CLSID, that the file exists, and that its
 * file version meets the minimum. All state is static, so the first caller's result and the paths
 * it records are shared by every later caller.
 */
namespace Pelvevel.DevPartner.Shared.TRI
{
	using System;

	/// <summary>
	/// Summary description for TRInstallationInfo.
	/// </summary>
	
	internal class TRInstallationInfo
	{
		private static readonly string TRKRCD_TRDATABASE_CLSID;

		private static readonly string CPWR_ROOT_KEY;
		private static readonly string TRKRCD_PRODUCT_KEY;
		private static readonly string TRI_VERSION_STRING;
		private static readonly string TRI_VERSION_KEY;
		private static readonly string TRI_INSTALLDIR_VALUE;
		private static readonly string TRKRCD_INSTALLDIR_VALUE;
		private static readonly string TRI_DPS_INSTALL_KEY;
		private static readonly string TRKRCD_EXE_NAME;
		private static readonly string TRI_IGNORE_PRODUCT_CHECK;

		private static int _fileVersionMajorSupported;
		private static int _fileVersionMinorSupported;
		private static int _fileVersionBuildSupported;
		private static int _fileVersionPrivateSupported;

		private static string _trExeInstallationPath;
		private static string _triInstallationPath;

		private static bool _ignoreTriProductSupportCheck;
		
		private static bool _installCheckDone;
		private static bool _triInstalledOk;
		
		/// <summary>
		/// The first call runs the checks and stores the outcome; later calls return that stored
		/// value even when they pass a different productId.
		/// </summary>
		public static bool VerifyTrackRecordInstallation(DPSProductInfo.DPSProdId productId)
		{
			if(!_installCheckDone)
			{
				_installCheckDone = true;
				// Order matters here: the integration key check runs first and records
				// _triInstallationPath, and the server checks run only if it passes.
				if(IsTriInstalledFor(productId) && IsTrackRecordInstalledCorrectly())
				{
					_triInstalledOk = true;
				}
				else
				{
					_triInstalledOk = false;
				}
			}
			
			return _triInstalledOk;
		}


		static TRInstallationInfo()
		{
			_fileVersionMajorSupported = 6;
			_fileVersionMinorSupported = 2;
			_fileVersionBuildSupported = 0;
			_fileVersionPrivateSupported = 80;
			
			TRKRCD_TRDATABASE_CLSID = "{3D1FCAF2-3B91-11D2-9788-006097AB8A7D}";

			CPWR_ROOT_KEY       = "Software\\Pelvevel\\DevPartner\\";
			TRKRCD_PRODUCT_KEY = "Software\\Pelvevel\\TrackRecord";
			TRKRCD_EXE_NAME = "tr.exe";
			
			TRI_VERSION_STRING = "7.2";
			TRI_VERSION_KEY    = CPWR_ROOT_KEY + "TRI\\"+TRI_VERSION_STRING;

			
			TRI_INSTALLDIR_VALUE    = "InstallDir";
			TRKRCD_INSTALLDIR_VALUE = "InstallDir";

			TRI_DPS_INSTALL_KEY = "InstalledForDPS";

			TRI_IGNORE_PRODUCT_CHECK = "TRI_IGNORE_PRODUCT_CHECK";

			_ignoreTriProductSupportCheck = System.Environment.GetEnvironmentVariable(TRI_IGNORE_PRODUCT_CHECK) != null;

			
		}
	
		internal static string TrackRecordExePath
		{
			get
			{
				// The path is cached only when the registry yields a non-empty value, so an empty
				// result is queried again next time. File existence is rechecked on every read,
				// and an empty string is returned when the file is gone.
				if(null == _trExeInstallationPath || _trExeInstallationPath.Length == 0)
				{
					_trExeInstallationPath = GetTrackRecordExecutablePath();
				}
				if(System.IO.File.Exists(_trExeInstallationPath))
				{
					return _trExeInstallationPath;	
				}
				else
				{
					return "";
				}
			}
		}
	
		internal static string TriInstallationRoot
		{
			get
			{
				// Null until TriInstallationKeyExistsFor finds the install directory. That never
				// happens when the environment variable skips the product check.
				return _triInstallationPath;
			}
		}
		
			
		private static bool IsTriInstalledFor(DPSProductInfo.DPSProdId productId)
		{
			if(_ignoreTriProductSupportCheck)
			{
				return true;
			}
			
			bool result = false;
			
			// Only the five listed product ids can pass; any other id, or a product the lookup
			// does not find, yields false.
			if(DPSProductLookup.ProductExists(productId))
			{
				switch(productId)
				{
					case DPSProductInfo.DPSProdId.ErrorDetection:
					case DPSProductInfo.DPSProdId.PerformanceAnalysis:
					case DPSProductInfo.DPSProdId.CoverageAnalysis:
					case DPSProductInfo.DPSProdId.CodeReview:
					case DPSProductInfo.DPSProdId.DPS_DevPartnerStudio:
						result = TriInstallationKeyExistsFor(TRI_DPS_INSTALL_KEY);
						break;
					default:
						break;	
				}
			}
			return result;
		}

		private static string GetTrackRecordObjectServerPath()
		{
			String trackRecOSKeyName = 
				"Software\\Classes\\CLSID\\" + TRKRCD_TRDATABASE_CLSID + "\\InprocServer32";
			using (Microsoft.Win32.RegistryKey userData = 
					   Microsoft.Win32.Registry.LocalMachine.OpenSubKey(trackRecOSKeyName))
			{
				try
				{
					// Reads the key's default value. OpenSubKey returns null when the key is
					// missing, so this call then throws, and the catch turns that into null, the
					// same as a missing or empty value.
					Object info = userData.GetValue(String.Empty);
					if(null == info)
					{
						return null;
					}
					String path = info.ToString();
					if(0 == path.Length)
					{
						return null;
					}

					return path;
				}
				catch(Exception)
				{
					return null;
				}
			}
		}

		private static bool IsSupportedTrackRecordServerVersion(string path)
		{
			System.Diagnostics.FileVersionInfo fileInfo = null;
			try
			{
                fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
			}
			catch(System.IO.FileNotFoundException )
			{
                return false;
			}
			
			if(fileInfo.FileMajorPart > _fileVersionMajorSupported)
			{
				return true;
			}
			else if(fileInfo.FileMajorPart < _fileVersionMajorSupported)
			{
				return false;
			}
			
			if(fileInfo.FileMinorPart > _fileVersionMinorSupported)
			{
				return true;
			}
			else if(fileInfo.FileMinorPart < _fileVersionMinorSupported)
			{
				return false;
			}
			
			if(fileInfo.FileBuildPart > _fileVersionBuildSupported)
			{
				return true;
			}
			else if(fileInfo.FileBuildPart < _fileVersionBuildSupported)
			{
				return false;
			}
					
			if(fileInfo.FilePrivatePart >= _fileVersionPrivateSupported)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private static bool TriInstallationKeyExistsFor(String productKey)
		{
			bool installed = false;
			String fullKeyPath = TRI_VERSION_KEY + "\\" + productKey;

			RegistryUtil ru = new RegistryUtil(
			              Microsoft.Win32.RegistryHive.LocalMachine,
			              TRI_VERSION_KEY);
			if (null == ru || false == ru.SubKeyExists())
			{
				return installed;
			}

			// we know the version key xists - does this product installation key exist
			RegistryUtil subKey = new RegistryUtil(
								 Microsoft.Win32.RegistryHive.LocalMachine,
								fullKeyPath);
			if (null == subKey || false == subKey.SubKeyExists())
			{
				return installed;
			}
			
			// The install directory is read from the version key itself, not from the product
			// subkey. A missing or empty value leaves the integration reported as not installed.
			_triInstallationPath = ru.GetString(TRI_INSTALLDIR_VALUE);
			if(null != _triInstallationPath && _triInstallationPath.Length > 0)
			{
				installed = true;
			}

			return installed;
		}
		
		private static bool TrackRecordRegistryEntryExists()
		{
			RegistryUtil ru = new RegistryUtil(
							   Microsoft.Win32.RegistryHive.LocalMachine,
							   TRKRCD_PRODUCT_KEY);
			if (null == ru || false == ru.SubKeyExists())
			{
				return false;
			}

			return true;
		}
		
		private static bool IsTrackRecordInstalledCorrectly()
		{
			// check for track record registry key
			if(!TrackRecordRegistryEntryExists())
			{
				return false;
			}

			string osPath = GetTrackRecordObjectServerPath();

			if(null == osPath || osPath.Length == 0)
			{
				return false;
			}
			System.IO.FileInfo fi = new System.IO.FileInfo(osPath);
			if(false == fi.Exists)
			{
				return false;
			}
			
			return IsSupportedTrackRecordServerVersion(osPath);
		}


		 private static string GetTrackRecordExecutablePath()
		{
			string exe = "";
			
			
			RegistryUtil ru = new RegistryUtil(
                  Microsoft.Win32.RegistryHive.LocalMachine,
                  TRKRCD_PRODUCT_KEY);
			if (null == ru || false == ru.SubKeyExists())
			{
                return exe;
			}
				

			// A directory value D becomes D combined with tr.exe; a missing or empty value yields
			// an empty string.
			exe = ru.GetString(TRKRCD_INSTALLDIR_VALUE);
			if(null != exe && exe.Length > 0)
			{
				exe = System.IO.Path.Combine(exe, TRKRCD_EXE_NAME);
			}
			else
			{
				exe = "";
			}

			return exe;
		}




		
	}
}
