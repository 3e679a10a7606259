/*
 * Serializable abstract base for value objects; it declares no members of its own.
 */
using System;

namespace AbstractSaaSTemplate.Domain
{
	[Serializable]
	public abstract class ValueObjectBase
	{
		protected ValueObjectBase()
		{
		}
	}
}
