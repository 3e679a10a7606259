/*
 * Converts value objects to and from XML with XmlSerializer and to and from JSON with
 * JavaScriptSerializer. The generic readers check the input string, then pass the requested type
 * to the Type-based overloads and cast the result back. Both public ToXml overloads forward to one
 * private ToXml(object), which serializes by the object's runtime type. No serializer is cached,
 * so each call builds its own.
 */
using System;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace AbstractSaaSTemplate.Domain.Models.ValueObjects
{
    public static class ValueObjectBaseSerializationExtensions
    {
        public static TValueObject FromXml<TValueObject>(this string xml)
            where TValueObject: ValueObjectBase
        {
            // Null and empty strings both throw ArgumentNullException before any parsing starts.
            if (String.IsNullOrEmpty(xml))
            {
                throw new ArgumentNullException("xml");
            }

            var type = typeof(TValueObject);
            return (TValueObject)xml.FromXml(type);
        }

        public static object FromXml(this string xml, Type typeOfValueObject)
        {
            object valueObject = null;

            using (StringReader stringReader = new StringReader(xml))
            {
                XmlTextReader xmlReader = new XmlTextReader(stringReader);
                // With a null resolver the reader does not fetch external resources, such as DTDs
                // referenced from the XML.
                xmlReader.XmlResolver = null;
                // Deserialize throws InvalidOperationException when the XML does not match the
                // given type, for example when the root element differs.
                XmlSerializer serializer = new XmlSerializer(typeOfValueObject);
                valueObject = serializer.Deserialize(xmlReader);
            }

            return valueObject;
        }

        public static TValueObject FromJson<TValueObject>(this string json)
            where TValueObject : ValueObjectBase
        {
            if (String.IsNullOrEmpty(json))
            {
                throw new ArgumentNullException("json");
            }

            var type = typeof(TValueObject);
            return (TValueObject)json.FromJson(type);
        }

        public static ValueObjectBase FromJson(this string json, Type typeOfValueObject)
        {
            ValueObjectBase valueObject = null;

            using (MemoryStream reader = new MemoryStream())
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // This cast throws InvalidCastException when the requested type does not derive
                // from ValueObjectBase.
                valueObject = (ValueObjectBase)serializer.Deserialize(json, typeOfValueObject);
            }

            return valueObject;
        }

        public static string ToXml(this ValueObjectBase valueObject)
        {
            // The cast to object selects the private overload, so this call does not recurse into
            // itself.
            return ToXml((object)valueObject);
        }

        public static string ToXml(this IEnumerable<ValueObjectBase> valueObject)
        {
            return ToXml((object)valueObject);
        }

        public static string ToJson(this ValueObjectBase valueObject)
        {
            if (valueObject == null)
            {
                throw new ArgumentNullException("valueObject");
            }

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(valueObject);
        }

        public static string ToJson(this IEnumerable<ValueObjectBase> valueObject)
        {
            if (valueObject == null)
            {
                throw new ArgumentNullException("valueObject");
            }

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(valueObject);
        }

        private static string ToXml(object valueObject)
        {
            if (valueObject == null)
            {
                throw new ArgumentNullException("valueObject");
            }

            // The runtime type is used rather than the declared one, so the members of the derived
            // class are written.
            var type = valueObject.GetType();

            StringBuilder sbuilder = new StringBuilder();
            // CheckCharacters makes the writer throw on characters that XML does not allow, rather
            // than write them.
            using (XmlWriter xmlWriter = XmlWriter.Create(sbuilder, new XmlWriterSettings { CheckCharacters = true }))
            {
                XmlSerializer serializer = new XmlSerializer(type);
                serializer.Serialize(xmlWriter, valueObject);
            }
            // The builder is read only after the writer is disposed, because disposing flushes the
            // writer's buffered output.
            return sbuilder.ToString();
        }
    }
}
