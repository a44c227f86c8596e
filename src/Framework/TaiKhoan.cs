/*
 * An account row, keyed by ID through naming convention, with customer code and two statuses.
 */
namespace Devexpress.XtraTree.Framework
{
    public class TaiKhoan
    {
        public int ID { get; set; }
        public string MaKH { get; set; }
        public string RunningStatus { get; set; }
        public string TrangThai { get; set; }
    }
}
