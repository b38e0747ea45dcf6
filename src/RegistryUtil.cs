using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Pelvevel.DevPartner.Shared.TRI
{
	///	<summary>
	/// Utility class to abstract away the hassles of interacting with the Windows
	/// registry
	/// </summary>
	///
	[ComVisible(false)]
	public class RegistryUtil
	{
	#region fields
		private RegistryHive hive;
		private string subkeyPath = null;
	#endregion fields
	
	#region ctors
		///	<summary>
		///	Constructor taking the registry hive to use, and the fully qualified path to 
		///	the registry subkey to use
		/// </summary>
		///
		public RegistryUtil(RegistryHive h, string p)
		{
			hive = h;
			subkeyPath = p;
		}
	#endregion ctors	

	#region accessors
		///	<summary>
		///	Gets the value associated with the specified name as a string, 
		/// an empty string is returned if the value doesnt exist or is not
		/// a string data type
		/// </summary>
		public string GetString(string nameOfValue)
		{
			return GetString(nameOfValue, "");
		}

		///	<summary>
		///	Gets the value associated with the specified name as a string, 
		/// the default value is returned if the value doesnt exist or is not
		/// a string data type
		/// </summary>
		///
		public string GetString(string nameOfValue, string defaultValue)
		{
			RegistryKey rk = subkey(false, false);
			if (rk != null)
			{
				Object o = rk.GetValue(nameOfValue, defaultValue);
				rk.Close();
				if (o != null && (o is string))
					return (string)o;
			}

			return defaultValue;
		}

		///	<summary>
		///	Gets the value associated with the specified name as an int, 
		/// 0 is returned if the value doesnt exist or is not
		/// an integer
		/// </summary>
		///
		public int GetInt(string nameOfValue)
		{
			return GetInt(nameOfValue, 0);
		}

		///	<summary>
		///	Gets the value associated with the specified name as an int, 
		/// the default value is returned if the value doesnt exist or is not
		/// an integer 
		/// </summary>
		///
		public int GetInt(string nameOfValue, int defaultValue)
		{
			RegistryKey rk = subkey(false, false);
			if (rk != null)
			{
				Object o = rk.GetValue(nameOfValue, defaultValue);
				rk.Close();
				if (o != null && (o is int))
					return (int)o;
			}

			return defaultValue;
		}

		///	<summary>
		///	Gets the value associated with the specified name as a boolean
		/// false is returned if the value doesnt exist or is not
		/// a boolean 
		/// </summary>
		///
		public bool GetBool(string nameOfValue)
		{
			return GetBool(nameOfValue, false);
		}

		///	<summary>
		///	Gets the value associated with the specified name as a boolean,
		/// the default value is returned if the value doesnt exist or is not
		/// a boolean 
		/// </summary>
		///
		public bool GetBool(string nameOfValue, bool defaultValue)
		{
			RegistryKey rk = subkey(false, false);
			if (rk != null)
			{
				Object o = rk.GetValue(nameOfValue, defaultValue);
				rk.Close();
				if (o != null)
				{
					if (o is int)
					{
						return ((int)o == 0)? false : true;
					}
					else if (o is bool)
						return (bool)o;
				}
			}

			return defaultValue;
		}
		#endregion accessors

		#region mutators
		///	<summary>
		///	Sets the value associated with the specified name to be of the 
		/// indicated type and value. If the specified value doesnt exist,
		/// it is created with the given value. If it does exist, its value 
		/// is replaced with the given value and its type set to be registered 
		/// as a string
		/// </summary>
		///
		public void SetString(string nameOfValue, string value)
		{
			RegistryKey rk = subkey(true, true);
			if (rk != null)
			{
				rk.SetValue(nameOfValue, value);
				rk.Close();
			}			
		}


		///	<summary>
		///	Sets the value associated with the specified name to be of the 
		/// indicated type and value. If the specified value doesnt exist,
		/// it is created with the given value. If it does exist, its value 
		/// is replaced with the given value and its type set to be registered 
		/// as an integer
		/// </summary>
		///
		public void SetInt(string nameOfValue, int value)
		{
			RegistryKey rk = subkey(true, true);
			if (rk != null)
			{
				rk.SetValue(nameOfValue, value);
				rk.Close();
			}			
		}

		///	<summary>
		///	Sets the value associated with the specified name to be of the 
		/// indicated type and value. If the specified value doesnt exist,
		/// it is created with the given value. If it does exist, its value 
		/// is replaced with the given value and its type set to be registered 
		/// as a boolean
		/// </summary>
		///
		public void SetBool(string nameOfValue, bool value)
		{
			SetInt(nameOfValue, (value)? 1 : 0);
		}

		///	<summary>
		///	Deletes the value associated with the given name under the registry
		/// subkey
		/// </summary>
		///
		public void DeleteValue(string nameOfValue)
		{
			RegistryKey rk = subkey(false, true);
			if (rk != null)
			{
				rk.DeleteValue(nameOfValue, false);
				rk.Close();
			}
		}

		#endregion mutators

		#region more utility methods
		///	<summary>
		///	Determines whether or not the subkey exists
		/// </summary>
		///
		public bool SubKeyExists()
		{
			RegistryKey rk = subkey(false, false);
			if (rk != null)
				rk.Close();
			return (rk != null)? true : false;
		}

		///	<summary>
		///	Creates the specified registry subkey using the given registry hive
		/// If the subkey already exists, create simply opens it so that it
		/// can be edited
		/// </summary>
		///
		public void CreateSubKey()
		{
			RegistryKey root = hiveToKey(hive);
			root.CreateSubKey(subkeyPath).Close();
		}

		///	<summary>
		///	Deletes the given registry subkey, including all descendents
		/// </summary>
		///
		public void DeleteSubKeyTree()
		{
			RegistryKey root = hiveToKey(hive);
			root.DeleteSubKeyTree(subkeyPath);
		}
		#endregion utility methods

		///	<summary>
		///	Object override. 
		/// Returns a string representation of this object
		/// </summary>
		///
		public override string ToString()
		{
			return string.Format("{0}\\{1}", hive.ToString(), subkeyPath);
		}

		#region private methods
		private RegistryKey hiveToKey(RegistryHive hive)
		{
			switch(hive)
			{
				case RegistryHive.ClassesRoot:
					return Microsoft.Win32.Registry.ClassesRoot;
				
				case RegistryHive.CurrentConfig:
					return Microsoft.Win32.Registry.CurrentConfig;
			

				case RegistryHive.CurrentUser:
					return Microsoft.Win32.Registry.CurrentUser;
			

				case RegistryHive.DynData:
					return Microsoft.Win32.Registry.DynData;
			

				case RegistryHive.LocalMachine:
					return Microsoft.Win32.Registry.LocalMachine;
			
				case RegistryHive.PerformanceData:
					return Microsoft.Win32.Registry.PerformanceData;

				case RegistryHive.Users:
					return Microsoft.Win32.Registry.Users;
			
				default:
					return Microsoft.Win32.Registry.LocalMachine;				

			}
		}

		///	<summary>
		///	Opens the specified registry subkey using the given registry hive
		/// for reading or writing.
		/// Returns null if the subkey doesnt exist
		/// </summary>
		///
		private RegistryKey subkey(bool createIfNonexistent, bool writable)
		{
			RegistryKey root = hiveToKey(hive);
			RegistryKey rk = root.OpenSubKey(subkeyPath, writable);
			if (rk == null)
				if (createIfNonexistent)			
					rk = root.CreateSubKey(subkeyPath);

			return rk;
		}
		#endregion private methods
	}
}
