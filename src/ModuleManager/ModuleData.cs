/*
 * Plain data record for one module offered by the repository, filled by JSON deserialization in
 * RepositoryClient and mapped onto a ModuleControlUI.
 */
using System;

namespace torsaFen.ModuleManager
{
	public class ModuleData
	{
		public string Title { get; set; }
		public string ProductName { get; set; }
		public string Description { get; set; }
		public string Company { get; set; }
		public System.Guid Guid { get; set; }
		public string AssemblyVersion { get; set; }
		public string AssemblyFileVersion { get; set; }
		public string FilePathUri { get; set; }
	}
}
