using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.Mocks.Repositories.Core;

namespace AbstractSaaSTemplate.Infrastructure.Mocks.Repositories {

	public sealed class BlobRepository : IBlobRepository {

		static IList<Blob> BlobsTable {
			get { return InMemoryRepositoryHelper.GetTable<Blob>(); }
		}

		public void AddOrUpdateBlob(Blob entity) {
			if(entity == null)
				throw new ArgumentNullException("entity");

			// The table is shared by every request, so lookups and additions take its lock.
			lock(BlobsTable) {
				var storedItem = GetBlobById(entity.Id);
				if(storedItem == null) {
					// An empty Id gets a new Guid, written back onto the caller's entity so the caller
					// learns the stored id.
					if(entity.Id == Guid.Empty)
						entity.Id = Guid.NewGuid();

					storedItem = new Blob();
					BlobsTable.Add(storedItem);

					storedItem.Id = entity.Id;
					storedItem.Stream = new MemoryStream();
				}// if

				// The stored copy takes the bytes from the source stream's current position, replacing
				// what it held, and is rewound so that a read returns them.
				var storedStream = storedItem.Stream;
				storedStream.SetLength(0);
				entity.Stream.CopyTo(storedStream);
				storedStream.Position = 0;
				InMemoryRepositoryHelper.CopyDataAcrossEntity(entity, storedItem);
				storedItem.Stream = storedStream;
			}// lock
		}// AddOrUpdateBlob

		public Blob GetBlobById(Guid id) {
			lock(BlobsTable) {
				var result = BlobsTable
					.Where(d => d.Id == id)
					.FirstOrDefault();

				return result;
			}// lock
		}// GetBlobById

	}// class
}// namespace
