using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Models.Attributes;

namespace AbstractSaaSTemplate.Infrastructure.Mocks.Repositories.Core {
	/// <summary>
	/// One list per entity type lives in a static dictionary, so every repository instance shares
	/// the same rows for the lifetime of the process.
	/// </summary>
	internal static class InMemoryRepositoryHelper {

		static readonly IDictionary<Type, object> innerDataSources = new ConcurrentDictionary<Type, object>();

		internal static IList<TEntity> GetTable<TEntity>() where TEntity : PersistentEntityBase {
			var type = typeof(TEntity);
			// Double-checked creation: the lock is only taken when the type is missing, and the
			// second check stops two threads adding the same key twice; the concurrent dictionary
			// can be read while a key is being added.
			if(!innerDataSources.ContainsKey(type))
				lock(innerDataSources) {
					if(!innerDataSources.ContainsKey(type))
						innerDataSources.Add(type, new List<TEntity>());
				}

			var result = innerDataSources[type] as IList<TEntity>;
			if(result == null)
				throw new InvalidCastException();

			return result;
		}

		internal static void CopyDataAcrossEntity<TEntity>(TEntity source, TEntity destination) 
			where TEntity : PersistentEntityBase {
			var properties = typeof(TEntity).GetProperties();
			foreach(PropertyInfo property in properties) {
				// Properties marked ReadOnly, inherited markings included, are never copied, so
				// the stored row keeps its own value for them.
				bool isReadOnly = property.GetCustomAttributes(typeof(ReadOnlyAttribute), true).Length > 0;
				if(isReadOnly) continue;

				// Get-only properties are skipped because SetValue would throw on them.
				if(property.CanWrite) {
					var value = property.GetValue(source, null);
					property.SetValue(destination, value, null);
				}
			}
		}
	}
}
