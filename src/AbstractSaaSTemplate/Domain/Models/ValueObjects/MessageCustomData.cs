/*
 * Abstract value-object base for message custom data; the generic Message creates its subclasses
 * through Activator.
 */
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Web;

namespace AbstractSaaSTemplate.Domain.Models.ValueObjects
{
    public abstract class MessageCustomData : ValueObjectBase
    {
		protected MessageCustomData()
		{
		}
    }
}
