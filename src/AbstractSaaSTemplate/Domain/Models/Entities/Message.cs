/*
 * Typed view over the non-generic Message. Each new property hides a base property and casts
 * between the stored value and the generic type, so the typed and untyped views share one stored
 * value.
 */
using System;
using System.Collections.Generic;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;

namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    public class Message<TCustomData, TDestination>:
        Message
        where TCustomData: MessageCustomData
        where TDestination: MessageDestination
    {
		public Message()
			: base()
		{
			// Activator needs a public parameterless constructor on TCustomData and throws
			// otherwise, for example when the type is abstract.
			this.CustomData = Activator.CreateInstance<TCustomData>();
		}

		public new TCustomData CustomData
		{
			get
			{
				return (TCustomData)base.CustomData;
			}

			set
			{
				base.CustomData = value;
			}
		}

		public new TDestination FromAddress
		{
			get
			{
				return (TDestination)base.FromAddress;
			}

			set
			{
				base.FromAddress = value;
			}
		}

		public new IEnumerable<TDestination> ToAddressList
		{
			get
			{
				// A new list is built on every get, and each entry is cast; an entry of another
				// destination type throws InvalidCastException.
				var list = new List<TDestination>();

				foreach (var destination in base.ToAddressList)
				{
					list.Add((TDestination)destination);
				}

				return list;
			}

			set
			{
				base.ToAddressList = value;
			}
		}
    }
}
