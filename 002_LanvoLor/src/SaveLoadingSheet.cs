/*
 * Holds one loading sheet header as plain settable properties: deliveryman id, date, name,
 * transport details, vehicle number, supply type ints and the SaveMode, UserId and MachineName
 * fields.
 */
using System;

namespace DataStructs
{
    public class SaveLoadingSheet
    {
        public int LoadingSheetId { set; get; }
        public int DelManId { set; get; }
        public DateTime LoadingDate { set; get; }
        public string LoadingSheetName { set; get; }
        public int TransportMode { set; get; }
        public int TransportDistance { set; get; }
        public string TransporterName { set; get; }
        public string TransportedId { set; get; }
        public string TransportDocNumber { set; get; }
        public DateTime TransportDocDate { set; get; }
        public string VehicleNumber { set; get; }
        /// <summary>
        /// SupplyType and SubSupplyType are bare ints; the type defines no allowed values for them.
        /// </summary>
        public int SupplyType { set; get; }
        public int SubSupplyType { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
}
