/*
 * Abstract value-object base for message addresses; the generic Message casts its sender and
 * recipients to subclasses of it.
 */
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Web;

namespace AbstractSaaSTemplate.Domain.Models.ValueObjects
{
    public abstract class MessageDestination : ValueObjectBase
    {
		protected MessageDestination()
		{
		}
    }
}
