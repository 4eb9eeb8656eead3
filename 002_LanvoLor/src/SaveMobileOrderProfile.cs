/*
 * Holds one mobile order profile as plain settable properties: profile name, key, customer
 * identification, service URL, distribution and login fields, last sync date, and SaveMode, UserId
 * and MachineName.
 */
using System;
using System.Windows;
using System.Data.SqlClient;

namespace DataStructs
{
    public class SaveMobileOrderProfile
    {
        public int Id { set; get; }
        public string ProfileName { set; get; }
        public string Licensekey { set; get; }
        public string CustomerIdentification { set; get; }
        public string WebServiceUrl { set; get; }
        public string DistributionName { set; get; }
        public string LoginName { set; get; }
        public string LoginPassword { set; get; }
        public string SaveMode { set; get; }
        /// <summary>
        /// Defaults to DateTime.MinValue until a sync date is assigned.
        /// </summary>
        public DateTime LastSyncDate { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
}
