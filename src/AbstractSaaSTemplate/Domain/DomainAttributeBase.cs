/*
 * Abstract attribute base for domain attributes; it adds no members.
 */
using System;

namespace AbstractSaaSTemplate.Domain
{
    public abstract class DomainAttributeBase:
        Attribute
    {
        protected DomainAttributeBase()
        {
        }
    }
}
