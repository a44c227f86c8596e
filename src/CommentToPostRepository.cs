/*
 * Static helpers over two linked tables: CommentToPost_Master rows, each tied to a customer by
 * MaKH, and CommentToPost_Detail rows that point at a master through ID_Master. Each method stores
 * a new DBContext in the shared static db field before querying. The write methods return "OK" on
 * success or the caught exception's message instead of throwing, so callers compare the returned
 * string. MarkMasterAsError sets a master's TrangThai to "Lỗi", which is the value
 * GetErrorMastersByCustomer filters on, and both it and DeleteMaster act on the master first and
 * then on each of its details.
 */
using Devexpress.XtraTree.CommonData;
using Devexpress.XtraTree.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Devexpress.XtraTree.CommonData
{
    public class CommentToPostRepository
    {
        public static DBContext db;
        public CommentToPostRepository() { db = new DBContext(); }
        public static int GetMaxMasterId()
        {
            db = new DBContext();
            int maxId;
            try
            {
                // Max over an empty table throws, and the catch turns that into 0; with master IDs
                // 4 and 9 the result is 9.
                maxId = db.CommentToPost_Master.Select(c => c.ID_Master).Max();
            }
            catch
            {
                maxId = 0;
            }
            return maxId;
        }
        public static List<CommentToPost_Master> GetErrorMastersByCustomer(string maKH)
        {
            db = new DBContext();
            // Returns the customer's masters marked "Lỗi", newest first by descending ID_Master.
            var result = (from t in db.CommentToPost_Master
                          where t.MaKH == maKH && t.TrangThai == "Lỗi"
                          orderby t.ID_Master descending
                          select t).ToList();
            return result;
        }
        public static CommentToPost_Master GetMasterById(int idMaster)
        {
            db = new DBContext();
            var result = (from t in db.CommentToPost_Master
                          where t.ID_Master == idMaster
                          select t).FirstOrDefault();
            return result;
        }
        public static string UpdateMasterStatus(int ID, string status)
        {
            try
            {
                db = new DBContext();
                var master = (from t in db.CommentToPost_Master
                              where t.ID_Master == ID
                              select t).FirstOrDefault();
                // A missing ID leaves master null, so this assignment throws and the exception
                // text is returned instead of "OK".
                master.TrangThai = status;
                db.Entry(master).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                return "OK";

            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }
        public static List<CommentToPost_Detail> GetDetailsByMaster(int idMaster)
        {
            db = new DBContext();
            var result = (from t in db.CommentToPost_Detail
                          where t.ID_Master == idMaster
                          select t).ToList();
            return result;
        }
        /// <summary>
        /// Returns "OK" on success, otherwise the exception message, so the caller can tell
        /// whether the status was saved. NgayThaoTac takes local time.
        /// </summary>
        public static string UpdateDetailStatus(int id, string status, string nhan)
        {

            try
            {
                db = new DBContext();
                var detail = (from t in db.CommentToPost_Detail
                              where t.ID_Detail == id
                              select t).FirstOrDefault();
                detail.TrangThai = status;
                detail.NgayThaoTac = DateTime.Now;
                // NoiDung_REP is replaced by nhan on every call, even when nhan is null.
                detail.NoiDung_REP = nhan;
                db.Entry(detail).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        public static List<CommentToPost_Master> GetMastersByCustomer(string maKH)
        {
            db = new DBContext();
            var result = (from t in db.CommentToPost_Master
                          where t.MaKH == maKH
                          select t).ToList();
            return result;
        }

        public static List<CommentToPost_Master> GetMastersByCustomerAndDate(string maKH, DateTime dtA, DateTime dtB)
        {
            db = new DBContext();
            // Both bounds are inclusive: a row whose NgayTao equals dtB is kept, but if dtB is a
            // date at midnight, rows later that same day fall outside.
            var result = (from t in db.CommentToPost_Master
                          where t.MaKH == maKH && t.NgayTao >= dtA && t.NgayTao <= dtB
                          orderby t.ID_Master descending
                          select t).ToList();
            return result;
        }
        public static string DeleteMaster(int idDanhMuc)
        {
            try
            {
                db = new DBContext();
                var master = (from t in db.CommentToPost_Master
                              where t.ID_Master == idDanhMuc
                              select t).FirstOrDefault();
                // The master delete is committed on its own before the details are loaded, so an
                // error while removing details returns its message with the master already gone.
                db.CommentToPost_Master.Remove(master);
                db.SaveChanges();
                //Xoa danh sach cai fb ben bang detail
                db = new DBContext();
                var details = (from t in db.CommentToPost_Detail
                               where t.ID_Master == idDanhMuc
                               select t).ToList();

                if (details != null)
                {
                    foreach (var i in details)
                    {
                        // Each detail is saved separately, so details removed before a failing one
                        // stay deleted.
                        db.CommentToPost_Detail.Remove(i);
                        db.SaveChanges();
                    }
                }

                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        public static string MarkMasterAsError(int idDanhMuc)
        {
            try
            {
                db = new DBContext();
                var master = (from t in db.CommentToPost_Master
                              where t.ID_Master == idDanhMuc
                              select t).FirstOrDefault();
                // The master is marked and saved before its details are touched, so a later detail
                // failure leaves the master marked "Lỗi".
                master.TrangThai = "Lỗi";
                db.Entry(master).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();

                db = new DBContext();
                var details = (from t in db.CommentToPost_Detail
                               where t.ID_Master == idDanhMuc
                               select t).ToList();

                if (details != null)
                {
                    foreach (var i in details)
                    {
                        // Each detail's TrangThai is cleared to null and saved one row at a time;
                        // a master with no details still returns "OK".
                        i.TrangThai = null;
                        db.Entry(i).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                    }
                }

                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
