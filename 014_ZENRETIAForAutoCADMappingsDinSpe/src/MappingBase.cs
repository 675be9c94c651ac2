/*
 * Base mapping types: each carries an optional key, and name or value patterns are matched as
 * anchored wildcards.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec
{
	public abstract class MappingBase
	{
		public virtual Guid? DinspecKey { get; set; }
	}

	public abstract class NameMapping : MappingBase
	{
		public string Name { get; set; }

		/// <summary>
		/// The regex is rebuilt from Name on every access, and a null Name throws.
		/// </summary>
		public Regex NameRegex => Name.ToRegex();

		public override string ToString()
		{
			return Name;
		}
	}

	public class DomainValue : MappingBase
	{
		public string Value { get; set; }

		public Regex ValueRegex => Value.ToRegex();
	}
}
