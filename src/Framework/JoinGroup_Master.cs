/*
 * A JoinGroup_Master row: ID_Master key, customer code MaKH, status and nullable creation time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Devexpress.XtraTree.Framework
{
    public class JoinGroup_Master
    {
        [Key]
        public int ID_Master { get; set; }
        public string MaKH { get; set; }
        public string TrangThai { get; set; }
        public DateTime? NgayTao { get; set; }
    }
}
