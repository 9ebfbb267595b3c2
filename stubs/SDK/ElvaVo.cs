// Stands in for the ElvaVo UI framework's PrefabPath attribute.
using System;

namespace ElvaVo.UI
{
	[AttributeUsage(AttributeTargets.Class)]
	public class PrefabPathAttribute : Attribute
	{
		public string Path;
		public PrefabPathAttribute(string path) { Path = path; }
	}
}
