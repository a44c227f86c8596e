/*
 * Static data access over an Entity Framework DBContext for SentMesFriend master records and their
 * detail rows, which share an ID_Master and are scoped to a customer through MaKH. Each static
 * method assigns a new context to the shared db field before querying. Reads return lists or a
 * single entity, and the two status updates stamp a status onto one row. Delete and reset work on
 * the master first, then on its details. Write methods catch any exception and return its message,
 * or "OK" on success, so callers must check the returned string instead of catching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devexpress.XtraTree.Framework;
namespace Devexpress.XtraTree.CommonData
{
    public class SentMesFriendData
    {
        /// <summary>
        /// Shared by every method; each one assigns a fresh context here before use, so no call
        /// relies on entities tracked by an earlier call.
        /// </summary>
        public static DBContext db;
        public SentMesFriendData()
        {
            db = new DBContext();
        }
        //===================================== GuiTin ===========================================
        //===================================== SentMesFriend_Master ===========================================

        public static int GetMaxMasterId()
        {
            db = new DBContext();
            int MaxID;
            try
            {
                // Max over an empty table throws, and the catch turns that into 0; with IDs 3 and
                // 7 the result is 7.
                MaxID = db.SentMesFriend_Master.Select(c => c.ID_Master).Max();

            }
            catch
            {
                MaxID = 0;
            }
            return MaxID;
        }
        public static List<SentMesFriend_Master> GetUnfinishedMasters(string maKH)
        {
            db = new DBContext();
            List<SentMesFriend_Master> liDanhmuc = null;
            // Only masters still carrying this exact status literal are returned, newest ID first.
            // ResetMaster writes the same literal.
            liDanhmuc = db.SentMesFriend_Master.Where(t => t.MaKH == maKH && t.TrangThai== "Chưa hoàn thành").OrderByDescending(t => t.ID_Master).ToList();
            return liDanhmuc;
        }
        public static SentMesFriend_Master GetMaster(int idMaster)
        {
            db = new DBContext();
            SentMesFriend_Master Master = null;
            // Yields null when no master has this ID.
            Master = db.SentMesFriend_Master.Where(t => t.ID_Master == idMaster).FirstOrDefault();
            return Master;
        }
        public static string UpdateMasterStatus(int ID, String status)
        {
            try
            {
                db = new DBContext();
                SentMesFriend_Master Master = null;
                Master = db.SentMesFriend_Master.Where(t => t.ID_Master == ID).FirstOrDefault();
                // If no master matches, Master is null here and the resulting exception's message
                // is returned instead of "OK".
                Master.TrangThai = status;
                // Marking the entity Modified makes SaveChanges write all of its columns, not only
                // TrangThai.
                db.Entry(Master).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }
        //===================================== SentMesFriend_Detail ===========================================
        public static List<SentMesFriend_Detail> GetDetails(int idMaster)
        {
            db = new DBContext();
            List<SentMesFriend_Detail> liDanhmuc = null;
            liDanhmuc = db.SentMesFriend_Detail.Where(t => t.ID_Master == idMaster).ToList();
            return liDanhmuc;
        }

        public static string UpdateDetailStatus(int id, string status, string tenfb)
        {
            try
            {
                db = new DBContext();
                SentMesFriend_Detail _detail = null;
                // With no matching row, nothing is updated and the thrown message is returned
                // instead of "OK".
                _detail = db.SentMesFriend_Detail.Where(t => t.ID_Detail == id).FirstOrDefault();
                _detail.TrangThai = status;
                // Records the local time and the given name of who acted, along with the new
                // status.
                _detail.NgayThaoTac = DateTime.Now;
                _detail.TenFBThaoTac = tenfb;
                db.Entry(_detail).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        public static List<SentMesFriend_Master> GetMasters(string maKH)
        {
            db = new DBContext();
            List<SentMesFriend_Master> liDanhmuc = null;
            // No ordering is applied, unlike the other master queries.
            liDanhmuc = db.SentMesFriend_Master.Where(t => t.MaKH == maKH).ToList();
            return liDanhmuc;
        }
        public static List<SentMesFriend_Master> GetMastersByDate(string maKH,DateTime dtA, DateTime dtB)
        {
            db = new DBContext();
            List<SentMesFriend_Master> liDanhmuc = null;
            // Both bounds are inclusive, so a master created exactly at dtB is included.
            liDanhmuc = db.SentMesFriend_Master.Where(t => t.MaKH == maKH && t.NgayTao>= dtA && t.NgayTao <= dtB).OrderByDescending(t => t.ID_Master).ToList();
            return liDanhmuc;
        }
        public static string DeleteMaster(int idDanhMuc)
        {
            try
            {
                db = new DBContext();
                SentMesFriend_Master Master = null;
                Master = db.SentMesFriend_Master.Where(t => t.ID_Master == idDanhMuc).FirstOrDefault();
                // The master is deleted and saved before its details are touched. If detail
                // removal fails afterwards, the master is already gone and only the error text
                // comes back.
                db.SentMesFriend_Master.Remove(Master);
                db.SaveChanges();


                // A separate context is used for the detail pass.
                db = new DBContext();
                List<SentMesFriend_Detail> _detail = null;
                _detail = db.SentMesFriend_Detail.Where(t => t.ID_Master == idDanhMuc).ToList();
                if (_detail != null)
                {
                    foreach (SentMesFriend_Detail de in _detail)
                    {
                        db.SentMesFriend_Detail.Remove(de);
                        // Saving inside the loop commits each detail deletion on its own, so a
                        // failure partway leaves the earlier rows deleted.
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
        public static string ResetMaster(int idDanhMuc)
        {
            try
            {
                db = new DBContext();
                SentMesFriend_Master Master = null;
                Master = db.SentMesFriend_Master.Where(t => t.ID_Master == idDanhMuc).FirstOrDefault();
                // Putting back the unfinished status literal makes this master appear again in
                // GetUnfinishedMasters.
                Master.TrangThai = "Chưa hoàn thành";
                db.Entry(Master).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();



                db = new DBContext();
                List<SentMesFriend_Detail> _detail = null;
                _detail = db.SentMesFriend_Detail.Where(t => t.ID_Master == idDanhMuc).ToList();
                if (_detail != null)
                {
                    foreach (SentMesFriend_Detail de in _detail)
                    {
                        // Only the status is cleared to null. NgayThaoTac and TenFBThaoTac keep
                        // their last values.
                        de.TrangThai = null;
                        db.Entry(de).State = System.Data.Entity.EntityState.Modified;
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
