using System;

namespace DraveLin.Common
{
	/// <summary>
	/// On a feed component property: the property is kept in nook files. On a class: the
	/// component may be kept in nook files.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public class SerializeAttribute : Attribute
	{
	}
}
