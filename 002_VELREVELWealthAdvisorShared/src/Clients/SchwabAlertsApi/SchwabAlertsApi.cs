namespace VELREVEL.WealthAdvisor.Shared.Clients.SchwabAlertsApi
{
    using System = global::System;

    /// <summary>
    /// Priority of alert
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum AlertAttributesPriority
    {
        /// <summary>Alert is Priority Info</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Info")]
        Info = 0,

        /// <summary>Alert is Priority Standard</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Standard")]
        Standard = 1,

        /// <summary>Alert is Priority Normal</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Normal")]
        Normal = 2,

        /// <summary>Alert is Priority Urgent</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Urgent")]
        Urgent = 3,

        /// <summary>Alert is Priority Critical</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Critical")]
        Critical = 4,
    }

    /// <summary>
    /// Client reply type
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum AlertAttributesReplyType
    {
        /// <summary>Reply type CANCELED</summary>
        [System.Runtime.Serialization.EnumMember(Value = "CANCELED")]
        CANCELED = 0,

        /// <summary>Reply type DISABLED</summary>
        [System.Runtime.Serialization.EnumMember(Value = "DISABLED")]
        DISABLED = 1,

        /// <summary>Reply type RECEIVED</summary>
        [System.Runtime.Serialization.EnumMember(Value = "RECEIVED")]
        RECEIVED = 2,

        /// <summary>Reply type REQUIRED</summary>
        [System.Runtime.Serialization.EnumMember(Value = "REQUIRED")]
        REQUIRED = 3,

        /// <summary>Reply type REQ_ACTION</summary>
        [System.Runtime.Serialization.EnumMember(Value = "REQ_ACTION")]
        REQ_ACTION = 4,
    }

    /// <summary>
    /// Priority of alert
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum AlertsDetailGetResponseDataAttributesPriority
    {
        /// <summary>Alert is Priority Info</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Info")]
        Info = 0,

        /// <summary>Alert is Priority Standard</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Standard")]
        Standard = 1,

        /// <summary>Alert is Priority Normal</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Normal")]
        Normal = 2,

        /// <summary>Alert is Priority Urgent</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Urgent")]
        Urgent = 3,

        /// <summary>Alert is Priority Critical</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Critical")]
        Critical = 4,
    }

    /// <summary>
    /// Client reply type
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum AlertsDetailGetResponseDataAttributesReplyType
    {
        /// <summary>Reply type CANCELED</summary>
        [System.Runtime.Serialization.EnumMember(Value = "CANCELED")]
        CANCELED = 0,

        /// <summary>Reply type DISABLED</summary>
        [System.Runtime.Serialization.EnumMember(Value = "DISABLED")]
        DISABLED = 1,

        /// <summary>Reply type RECEIVED</summary>
        [System.Runtime.Serialization.EnumMember(Value = "RECEIVED")]
        RECEIVED = 2,

        /// <summary>Reply type REQUIRED</summary>
        [System.Runtime.Serialization.EnumMember(Value = "REQUIRED")]
        REQUIRED = 3,

        /// <summary>Reply type REQ_ACTION</summary>
        [System.Runtime.Serialization.EnumMember(Value = "REQ_ACTION")]
        REQ_ACTION = 4,
    }

    /// <summary>
    /// Column on which to sort alerts
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum SortBy
    {
        /// <summary>Sort by AccountName</summary>
        [System.Runtime.Serialization.EnumMember(Value = "AccountName")]
        AccountName = 0,

        /// <summary>Sort by CreatedDate</summary>
        [System.Runtime.Serialization.EnumMember(Value = "CreatedDate")]
        CreatedDate = 1,

        /// <summary>Sort by FormattedAccount</summary>
        [System.Runtime.Serialization.EnumMember(Value = "FormattedAccount")]
        FormattedAccount = 2,

        /// <summary>Sort by FormattedMasterAccount</summary>
        [System.Runtime.Serialization.EnumMember(Value = "FormattedMasterAccount")]
        FormattedMasterAccount = 3,

        /// <summary>Sort by Priority</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Priority")]
        Priority = 4,

        /// <summary>Sort by ReplyType</summary>
        [System.Runtime.Serialization.EnumMember(Value = "ReplyType")]
        ReplyType = 5,

        /// <summary>Sort by Status</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Status")]
        Status = 6,

        /// <summary>Sort by Subject</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Subject")]
        Subject = 7,

        /// <summary>Sort by Type</summary>
        [System.Runtime.Serialization.EnumMember(Value = "Type")]
        Type = 8,
    }
}
