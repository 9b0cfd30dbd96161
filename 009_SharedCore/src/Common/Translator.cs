/*
 * Looks up localized strings in an assembly's "Strings" resources using one shared, settable
 * culture. Each overload only picks the assembly and key, then defers to GetString(Assembly,
 * string), which throws when the key is missing.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using Dravelin.SharedCore.Application;

namespace Dravelin.SharedCore.Common
{
	/// <summary>
	/// Simple translator for messages
	/// </summary>
	public static class Translator
	{
		#region Private Fields
		/// <summary>
		/// Captured once at type initialization, so later changes to the thread's culture are
		/// ignored until this property is set.
		/// </summary>
		static private CultureInfo cultureInfo = CultureInfo.CurrentCulture;
		#endregion

		#region Public Properties

		/// <summary>
		/// Culture parameter which should be also used in your methods
		/// </summary>
		public static CultureInfo CultureInfo
		{
			get
			{
				return cultureInfo;
			}
			set
			{
				cultureInfo = value;
			}
		}
		#endregion

		private static ResourceManager GetResourceManager(Assembly assembly)
		{
			return new ResourceManager(InvApplication.GetDefaultNamespace(assembly) + ".Strings", assembly);
		}

		#region Public Methods

		public static string GetString(Assembly assembly, string key)
		{
			// A null result means no culture in the resource manager's fallback chain holds the
			// key.
			string str = GetResourceManager(assembly).GetString(key, CultureInfo);
			if (str == null)
				throw new ArgumentException("No translation found for key [" + key + "].", "key");
			return str;
		}

		/// <summary>
		/// NoInlining keeps this frame on the stack, so GetCallingAssembly reports the caller's
		/// assembly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetString(string key)
		{
			return GetString(Assembly.GetCallingAssembly(), key);
		}

		public static string GetString(Type type, string key)
		{
			return GetString(type.Assembly, type.Name + "_" + key);
		}

		public static string GetString(object obj, string key)
		{
			return GetString(obj.GetType().Assembly, obj.GetType().Name + "_" + key);
		}

		/// <summary>
		/// Example: value Red of enum Color is looked up as "Color_Red" in the enum's assembly.
		/// </summary>
		public static string GetString(Enum enumeration)
		{
			return GetString(enumeration.GetType(), enumeration.ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetFormattedString(string key, params object[] args)
		{
			// Calls GetCallingAssembly directly, because routing through GetString(string) would
			// report this assembly instead of the caller's.
			return new StringBuilder().AppendFormat(CultureInfo, GetString(Assembly.GetCallingAssembly(), key), args).ToString();
		}
		#endregion
	}
}
