using System;
using System.Data.Objects.DataClasses;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core
{
    /// <summary>
    /// A message waiting for, or done with, dispatch; its addresses and custom data are stored as XML beside their type names.
    /// </summary>
    [EdmEntityType(NamespaceName = "ConnectorForSQL2K8Model", Name = "Message")]
    public class Message : EntityObject
    {
        private Guid id;
        private int priority;
        private DateTime? doNotDispatchBefore;
        private DateTime? invisibleUntil;
        private DateTime? dispatchedAt;
        private string fromAddressType;
        private string fromAddress;
        private string toAddressListType;
        private string toAddressList;
        private string customDataType;
        private string customData;
        private DateTime createdAt;

        /// <summary>
        /// Identifier of the row.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public Guid Id
        {
            get { return this.id; }
            set { this.ReportPropertyChanging("Id"); this.id = value; this.ReportPropertyChanged("Id"); }
        }

        /// <summary>
        /// Priority; higher values are dispatched first.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public int Priority
        {
            get { return this.priority; }
            set { this.ReportPropertyChanging("Priority"); this.priority = value; this.ReportPropertyChanged("Priority"); }
        }

        /// <summary>
        /// Earliest dispatch time; null for no hold.
        /// </summary>
        [EdmScalarProperty]
        public DateTime? DoNotDispatchBefore
        {
            get { return this.doNotDispatchBefore; }
            set { this.ReportPropertyChanging("DoNotDispatchBefore"); this.doNotDispatchBefore = value; this.ReportPropertyChanged("DoNotDispatchBefore"); }
        }

        /// <summary>
        /// Until when the message stays hidden from readers after a pickup.
        /// </summary>
        [EdmScalarProperty]
        public DateTime? InvisibleUntil
        {
            get { return this.invisibleUntil; }
            set { this.ReportPropertyChanging("InvisibleUntil"); this.invisibleUntil = value; this.ReportPropertyChanged("InvisibleUntil"); }
        }

        /// <summary>
        /// When the message was dispatched; null until then.
        /// </summary>
        [EdmScalarProperty]
        public DateTime? DispatchedAt
        {
            get { return this.dispatchedAt; }
            set { this.ReportPropertyChanging("DispatchedAt"); this.dispatchedAt = value; this.ReportPropertyChanged("DispatchedAt"); }
        }

        /// <summary>
        /// Type name of the sender address.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string FromAddressType
        {
            get { return this.fromAddressType; }
            set { this.ReportPropertyChanging("FromAddressType"); this.fromAddressType = value; this.ReportPropertyChanged("FromAddressType"); }
        }

        /// <summary>
        /// Sender address, as XML.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string FromAddress
        {
            get { return this.fromAddress; }
            set { this.ReportPropertyChanging("FromAddress"); this.fromAddress = value; this.ReportPropertyChanged("FromAddress"); }
        }

        /// <summary>
        /// Type name of the receiver address list.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string ToAddressListType
        {
            get { return this.toAddressListType; }
            set { this.ReportPropertyChanging("ToAddressListType"); this.toAddressListType = value; this.ReportPropertyChanged("ToAddressListType"); }
        }

        /// <summary>
        /// Receiver address list, as XML.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string ToAddressList
        {
            get { return this.toAddressList; }
            set { this.ReportPropertyChanging("ToAddressList"); this.toAddressList = value; this.ReportPropertyChanged("ToAddressList"); }
        }

        /// <summary>
        /// Type name of the custom data.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string CustomDataType
        {
            get { return this.customDataType; }
            set { this.ReportPropertyChanging("CustomDataType"); this.customDataType = value; this.ReportPropertyChanged("CustomDataType"); }
        }

        /// <summary>
        /// Custom data, as XML.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public string CustomData
        {
            get { return this.customData; }
            set { this.ReportPropertyChanging("CustomData"); this.customData = value; this.ReportPropertyChanged("CustomData"); }
        }

        /// <summary>
        /// When the row was created.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        public DateTime CreatedAt
        {
            get { return this.createdAt; }
            set { this.ReportPropertyChanging("CreatedAt"); this.createdAt = value; this.ReportPropertyChanged("CreatedAt"); }
        }
    }
}
