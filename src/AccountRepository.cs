/*
 * Static query and update helpers over the TaiKhoan table, looked up by customer code MaKH or by
 * ID. Each method that reaches the database first stores a new DBContext in the shared static db
 * field and works through it, so the field holds the context of the most recent call.
 * RunningStatus "Running" marks an account in use, and ResetAllRunningStatus sets every account
 * back to "Free".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devexpress.XtraTree.Framework;

namespace Devexpress.XtraTree.CommonData
{
    public class AccountRepository
    {
        public static DBContext db;
        public AccountRepository() { db = new DBContext(); }
        public static List<TaiKhoan> GetAccountsByCustomer(string maKH)
        {
            try
            {
                db = new DBContext();
                var accounts = (from t in db.TaiKhoan where t.MaKH == maKH select t).ToList();
                return accounts;
            }
            catch (Exception)
            {
                // Any query failure yields null rather than an empty list, so callers must check
                // for null as well as for no rows.
                return null;
            }
        }
        public static TaiKhoan GetAccountById(int id)
        {
            db = new DBContext();
            var account = (from t in db.TaiKhoan where t.ID == id select t).FirstOrDefault();
            return account;
        }
        public static List<TaiKhoan> GetAccountsByCustomerForCampaign(string maKH)
        {
            db = new DBContext();
            // Campaign candidates must not be "Running", must have TrangThai "Đã đăng nhập" and
            // must belong to the given customer.
            var accounts = db.TaiKhoan.Where(t => t.RunningStatus != "Running" && t.TrangThai == "Đã đăng nhập" && t.MaKH == maKH).ToList();
            return accounts;
        }
        public static bool IsAccountRunning(int ID)
        {

            try
            {
                db = new DBContext();
                var account = (from t in db.TaiKhoan where t.ID == ID select t).FirstOrDefault();
                // When no account has this ID, account is null, this access throws and the catch
                // returns false, so a missing account reads as not running.
                if (account.RunningStatus == "Running")
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }
        public static int GetMaxAccountId()
        {
            db = new DBContext();
            int maxId;
            try
            {
                // Max over an empty table throws, and the catch turns that into 0; with IDs 3 and
                // 7 the result is 7.
                maxId = db.TaiKhoan.Select(c => c.ID).Max();
            }
            catch
            {
                maxId = 0;
            }
            return maxId;
        }
        public static void UpdateRunningStatus(int ID, string status)
        {

            try
            {
                // ID 0 returns before any context is made. A missing account or a failed save is
                // swallowed here, so the caller gets no sign that the status was not written.
                if (ID == 0) return;
                db = new DBContext();
                var account = (from t in db.TaiKhoan where t.ID == ID select t).FirstOrDefault();
                account.RunningStatus = status;
                db.Entry(account).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
            }
            catch (Exception)
            {
            }

        }
        public static void ResetAllRunningStatus()
        {

            try
            {
                db = new DBContext();
                var accounts = (from t in db.TaiKhoan select t).ToList();
                foreach (var i in accounts)
                {
                    // Only accounts not already "Free" are changed, and each is saved on its own,
                    // so an exception stops the loop but keeps the saves already made.
                    if (i.RunningStatus != "Free")
                    {
                        i.RunningStatus = "Free";
                        db.Entry(i).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                    }
                }

            }
            catch
            {
            }
        }
    }
}
