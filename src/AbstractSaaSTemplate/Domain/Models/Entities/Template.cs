/*
 * Gives a template a strongly typed custom-data object, stored through the base template's untyped
 * CustomData and created at construction.
 */
using System;
using System.Web;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
namespace AbstractSaaSTemplate.Domain.Models.Entities
{
    public class Template<TCustomData> : Template
        where TCustomData : MessageCustomData
    {
        public new TCustomData CustomData
        {
            // The cast throws if the base property holds custom data of a different type.
            get { return (TCustomData)base.CustomData; }
            set { base.CustomData = value; }
        }
        public Template()
            : base()
        {
            // Needs a public parameterless constructor on TCustomData, or Activator throws.
            this.CustomData = Activator.CreateInstance<TCustomData>();
        }
    }
}
