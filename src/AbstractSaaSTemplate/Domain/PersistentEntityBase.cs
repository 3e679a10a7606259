/*
 * Base entity whose constructor sets CreatedAt to the local time; callers can overwrite it
 * afterwards.
 */
using System;

namespace AbstractSaaSTemplate.Domain
{
    public abstract class PersistentEntityBase
    {
		protected PersistentEntityBase()
		{
			this.CreatedAt = DateTime.Now;
		}

		public DateTime CreatedAt
		{
			get;
			set;
		}
    }
}
