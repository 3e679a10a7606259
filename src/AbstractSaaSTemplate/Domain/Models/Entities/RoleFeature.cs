/*
 * Persisted entity that records an access level for one access role on one controlled feature.
 */
using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Models.Enumerators;

namespace AbstractSaaSTemplate.Domain.Models.Entities
{
	public class RoleFeature:
		PersistentEntityBase
	{
		public RoleFeature()
			: base()
		{
		}

		public AccessLevels Level
		{
			get;
			set;
		}

		public AccessRoles Role
		{
			get;
			set;
		}

		public ControlledFeatures Feature
		{
			get;
			set;
		}
	}
}
