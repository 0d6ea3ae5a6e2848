/*
 * A flat data shape for one alert, made of string, flag, integer and timestamp fields with no
 * behavior. Lists of these items sit in SchwabAlertResponse. The property names are camelCase as
 * written and carry no serialization attributes, so any binding depends on the names matching
 * exactly.
 */
using System;

namespace VELREVEL.WealthAdvisor.Shared.Schwab
{
    public class SchwabAlertDetail
    {
        public string accountId { get; set; }
        public string msgActiveIndicator { get; set; }
        public int alertId { get; set; }
        public string msgAlertType { get; set; }
        /// <summary>
        /// DateTime is not nullable, so an unset date reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime msgArchivedDate { get; set; }
        public string msgAuditUserId { get; set; }
        public string msgCategory { get; set; }
        public string msgClearedIndicator { get; set; }
        public bool checkedState { get; set; }
        public DateTime msgCreateDate { get; set; }
        public string msgAlertDesc { get; set; }
        public string messageDestination { get; set; }
        public string msgExtrnSysRefId { get; set; }
        public string msgFromName { get; set; }
        public bool isRestricted { get; set; }
        /// <summary>
        /// This one is an integer, while accountId above is a string.
        /// </summary>
        public int masterAccountId { get; set; }
        public string msgPriority { get; set; }
        public string msgReplyType { get; set; }
        public string messageSource { get; set; }
        public string status { get; set; }
        public string subAccountName { get; set; }
        public string subAccountTaxIdType { get; set; }
        public string msgSubject { get; set; }
        public string msgTransferStatus { get; set; }
        public DateTime msgTransferStatusDate { get; set; }
        public DateTime msgViewedDate { get; set; }
    }
}
