/*
 * Keeps PostToGroup_Master records and their PostToGroup_Detail rows, with the same operations and
 * return conventions as JoinGroup_BUS. Each call builds a fresh DBContext into the static db field
 * before it touches the tables. Queries return entity lists or a single entity, and writes return
 * "OK" or the message of the exception they caught. Masters and details are tied only by
 * ID_Master. For that reason, deleting or resetting a master first saves the master change and
 * then walks its details in a second context.
 */
using Devexpress.XtraTree.CommonData;
using Devexpress.XtraTree.Framework;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
namespace Devexpress.XtraTree.CommonData
{
    public class PostToGroup_BUS
    {
        /// <summary>
        /// Static and shared, so the constructor and every method replace it; it points at the
        /// context of whichever call ran last.
        /// </summary>
        public static DBContext db;
        public PostToGroup_BUS()
        {
            db = new DBContext();
        }
        public static int GetMaxID()
        {
            db = new DBContext();
            int maxId;
            try
            {
                // Max over an empty PostToGroup_Master table throws because the selected column is
                // a non-nullable int. The catch maps that, and any other failure, to 0, so an
                // empty table reports 0.
                maxId = db.PostToGroup_Master.Select(c => c.ID_Master).Max();
            }
            catch
            {
                maxId = 0;
            }
            return maxId;
        }
        public static List<PostToGroup_Master> GetPendingMasters(string maKH)
        {
            db = new DBContext();
            List<PostToGroup_Master> result = null;
            result = db.PostToGroup_Master.Where(t => t.MaKH == maKH
            && t.TrangThai == "Chưa hoàn thành").OrderByDescending(t => t.ID_Master).ToList();
            return result;
        }
        public static PostToGroup_Master GetMaster(int idMaster)
        {
            db = new DBContext();
            PostToGroup_Master result = null;
            // Returns null rather than throwing when the ID is absent.
            result = db.PostToGroup_Master.Where(t => t.ID_Master == idMaster).FirstOrDefault();
            return result;
        }
        public static string UpdateMasterStatus(int ID, string status)
        {
            try
            {
                db = new DBContext();
                PostToGroup_Master item = null;
                item = db.PostToGroup_Master.Where(t => t.ID_Master == ID).FirstOrDefault();
                // If no master matched, item is null and this throws; the catch returns that
                // message instead of "OK".
                item.TrangThai = status;
                db.Entry(item).State = EntityState.Modified;
				db.SaveChanges();
                return "OK";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        public static List<PostToGroup_Detail> GetDetails(int idMaster)
        {
            db = new DBContext();
            List<PostToGroup_Detail> result = null;
            // No ordering is applied, so details come back in whatever order the database gives.
            result = db.PostToGroup_Detail.Where(t => t.ID_Master == idMaster).ToList();
            return result;
        }
        public static string UpdateDetailStatus(int id, string status)
        {
            try
            {
                db = new DBContext();
                PostToGroup_Detail item = null;
                item = db.PostToGroup_Detail.Where(t => t.ID_Detail == id).FirstOrDefault();
                item.TrangThai = status;
                // Records when the status last changed, in local time; an unknown ID fails on the
                // line above and returns the error message.
                item.NgayThaoTac = DateTime.Now;
                db.Entry(item).State = EntityState.Modified;
                db.SaveChanges();
                return "OK";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        public static List<PostToGroup_Master> GetMasters(string maKH)
        {
            db = new DBContext();
            List<PostToGroup_Master> result = null;
            // Unlike GetPendingMasters and GetMastersByDate, this applies no status filter and no
            // sorting.
            result = db.PostToGroup_Master.Where(t => t.MaKH == maKH).ToList();
            return result;
        }
        public static List<PostToGroup_Master> GetMastersByDate(string maKH, DateTime dtA, DateTime dtB)
        {
            db = new DBContext();
            List<PostToGroup_Master> result = null;
            // NgayTao must lie within dtA to dtB inclusive. If dtB is a date at midnight, a row
            // created at 09:00 that same day is left out, so callers wanting whole days must pass
            // the end of the day.
            result = db.PostToGroup_Master.Where(t => t.MaKH == maKH
            && t.NgayTao >= dtA
            && t.NgayTao <= dtB).OrderByDescending(t => t.ID_Master).ToList();
            return result;
        }
        public static string DeleteMaster(int idDanhMuc)
        {
            try
            {
                db = new DBContext();
                PostToGroup_Master item = null;
                item = db.PostToGroup_Master.Where(t => t.ID_Master == idDanhMuc).FirstOrDefault();
                // The master row is committed before its details are queried.
                db.PostToGroup_Master.Remove(item);
                db.SaveChanges();
                db = new DBContext();
                List<PostToGroup_Detail> items = null;
                items = db.PostToGroup_Detail.Where(t => t.ID_Master == idDanhMuc).ToList();
                if (items != null)
                {
                    foreach (var i in items)
                    {
                        db.PostToGroup_Detail.Remove(i);
                        // Each detail is saved on its own, so an exception partway through returns
                        // its message with the master and the earlier details already gone.
                        db.SaveChanges();
                    }
                }
                return "OK";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        public static string ResetMaster(int idDanhMuc)
        {
            try
            {
                db = new DBContext();
                PostToGroup_Master item = null;
                item = db.PostToGroup_Master.Where(t => t.ID_Master == idDanhMuc).FirstOrDefault();
                // Resets to the literal GetPendingMasters matches, which puts the master back in
                // that list.
                item.TrangThai = "Chưa hoàn thành";
                db.Entry(item).State = EntityState.Modified;
                db.SaveChanges();
                db = new DBContext();
                List<PostToGroup_Detail> items = null;
                items = db.PostToGroup_Detail.Where(t => t.ID_Master == idDanhMuc).ToList();
                if (items != null)
                {
                    foreach (var i in items)
                    {
                        // Status goes to null and each row is saved separately; NgayThaoTac is
                        // left as it was.
                        i.TrangThai = null;
                        db.Entry(i).State = EntityState.Modified;
                        db.SaveChanges();
                    }
                }
                return "OK";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
