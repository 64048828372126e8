/*
 * Reads the ".g" resource set of the first loaded assembly whose name contains a given substring,
 * for the current thread culture. GetResourceSet returns every key in that set. ResourceExists
 * checks the lowercased path against the same keys, streamed by GetResourcePaths, and returns
 * false when no such assembly is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace IXVEVO.UnifiedLogin.Utilities
{
	public class FileUtils : IFileUtils
	{
		public FileUtils()
		{
		}

		public List<string> GetResourceSet(string assemblyName)
		{
			// Matching is by substring in load order, so "Login" would also match an assembly
			// named "IXVEVO.UnifiedLogin", and the first match wins.
			Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(item => item.GetName().Name.Contains(assemblyName));
			CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
			ResourceManager resourceManager = new ResourceManager(assembly.GetName().Name + ".g", assembly);
			List<string> list = new List<string>();
			try
			{
				foreach (DictionaryEntry item in resourceManager.GetResourceSet(cultureInfo, createIfNotExists: true, tryParents: true))
				{
					list.Add((string)item.Key);
				}

				return list;
			}
			finally
			{
				// Releases the resource files after the keys are copied, whether or not the loop
				// throws.
				resourceManager.ReleaseAllResources();
			}
		}

		public virtual bool ResourceExists(string resourcePath, string assemblyName)
		{
			Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(item => item.GetName().Name.Contains(assemblyName));
			if (assembly == null)
			{
				return false;
			}

			// Only the lowercased path is compared, so a key stored in mixed case would not match.
			// Contains stops at the first match, which disposes the iterator.
			return GetResourcePaths(assembly).Contains(resourcePath.ToLowerInvariant());
		}

		/// <summary>
		/// An iterator, so the ResourceManager is created on first enumeration and its finally
		/// block runs when enumeration ends or the enumerator is disposed early.
		/// </summary>
		private IEnumerable<object> GetResourcePaths(Assembly assembly)
		{
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			string baseName = assembly.GetName().Name + ".g";
			ResourceManager resourceManager = new ResourceManager(baseName, assembly);
			try
			{
				ResourceSet resourceSet = resourceManager.GetResourceSet(currentCulture, createIfNotExists: true, tryParents: true);
				foreach (DictionaryEntry item in resourceSet)
				{
					yield return item.Key;
				}
			}
			finally
			{
				resourceManager.ReleaseAllResources();
			}
		}
	}
}
