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

			// Bytes are appended from the source stream's current position; on update they go
			// after what is already stored, and the stored stream is left positioned at its end.
			entity.Stream.CopyTo(storedItem.Stream);
			InMemoryRepositoryHelper.CopyDataAcrossEntity(entity, storedItem);
		}// AddOrUpdateBlob

		public Blob GetBlobById(Guid id) {
			var result = BlobsTable
				.Where(d => d.Id == id)
				.FirstOrDefault();

			return result;
		}// GetBlobById

	}// class
}// namespace
