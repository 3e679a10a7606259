/*
 * Property attribute that can be applied repeatedly and is inherited; it carries no data.
 */
using System;

namespace AbstractSaaSTemplate.Domain.Models.Attributes
{
	[AttributeUsage(System.AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
	public class ReadOnlyAttribute:
		Attribute
	{
		public ReadOnlyAttribute()
			: base()
		{
		}
	}
}
