/*
 * A JoinGroup_Detail row: ID_Detail key, ID_Master link to its master, status and nullable update
 * time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Devexpress.XtraTree.Framework
{
    public class JoinGroup_Detail
    {
        [Key]
        public int ID_Detail { get; set; }
        public int ID_Master { get; set; }
        public string TrangThai { get; set; }
        public DateTime? NgayThaoTac { get; set; }
    }
}
