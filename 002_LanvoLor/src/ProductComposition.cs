using System.Windows;
using System.Data.SqlClient;

namespace DataStructs
{
    /// <summary>
    /// Pairs an ItemId with a Quantity under its own id, as a plain record with SaveMode, UserId
    /// and MachineName and no logic.
    /// </summary>
    public class ProductComposition
    {
        public int ProductCompositionId { set; get; }
        public int ItemId { set; get; }
        public double Quantity { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
}
