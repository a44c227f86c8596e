/*
 * Reads and updates JoinGroup_Master records and the JoinGroup_Detail rows linked to them by
 * ID_Master, through Entity Framework. Every static method first puts a new DBContext into the
 * shared db field and then works through it, so no tracked entities carry over between calls.
 * Write methods return "OK" on success or the caught exception's message, and never throw.
 * ResetMaster sets a master back to the status GetPendingMasters filters on and clears its
 * details, while DeleteMaster removes a master and then its details.
 */
using Devexpress.XtraTree.CommonData;
using Devexpress.XtraTree.Framework;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
namespace Devexpress.XtraTree.CommonData
{
    public class JoinGroup_BUS
	{
		/// <summary>
		/// Shared by all callers and overwritten by the constructor and by every method, so it
		/// holds the context of the most recent call.
		/// </summary>
		public static DBContext db;
		public JoinGroup_BUS()
		{
			db = new DBContext();
		}
		public static int GetMaxID()
		{
			db = new DBContext();
			int maxId;
			try
			{
				// On an empty table Max throws because ID_Master is a non-nullable int, and the
				// catch turns that into 0; any other query error also yields 0.
				maxId = db.JoinGroup_Master.Select(c => c.ID_Master).Max();
			}
			catch
			{
				maxId = 0;
			}
			return maxId;
		}
		public static List<JoinGroup_Master> GetPendingMasters(string maKH)
		{
			db = new DBContext();
			List<JoinGroup_Master> result = null;
			// The highest ID_Master comes first.
			result = db.JoinGroup_Master.Where(t => t.MaKH == maKH
			&& t.TrangThai == "Chưa hoàn thành").OrderByDescending(t => t.ID_Master).ToList();
			return result;
		}
		public static JoinGroup_Master GetMaster(int idMaster)
		{
			db = new DBContext();
			JoinGroup_Master result = null;
			// Null when no master has this ID.
			result = db.JoinGroup_Master.Where(t => t.ID_Master == idMaster).FirstOrDefault();
			return result;
		}
		public static string UpdateMasterStatus(int ID, string status)
		{
			try
			{
				db = new DBContext();
				JoinGroup_Master item = null;
				item = db.JoinGroup_Master.Where(t => t.ID_Master == ID).FirstOrDefault();
				// An unknown ID leaves item null, so this line throws and the caller gets the
				// exception message instead of "OK".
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
		public static List<JoinGroup_Detail> GetDetails(int idMaster)
		{
			db = new DBContext();
			List<JoinGroup_Detail> result = null;
			result = db.JoinGroup_Detail.Where(t => t.ID_Master == idMaster).ToList();
			return result;
		}
		public static string UpdateDetailStatus(int id, string status)
		{
			try
			{
				db = new DBContext();
				JoinGroup_Detail item = null;
				item = db.JoinGroup_Detail.Where(t => t.ID_Detail == id).FirstOrDefault();
				item.TrangThai = status;
				// Stamps local time. Errors, including an unknown ID, return their message instead
				// of "OK".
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
		public static List<JoinGroup_Master> GetMasters(string maKH)
		{
			db = new DBContext();
			List<JoinGroup_Master> result = null;
			result = db.JoinGroup_Master.Where(t => t.MaKH == maKH).ToList();
			return result;
		}
		public static List<JoinGroup_Master> GetMastersByDate(string maKH, DateTime dtA, DateTime dtB)
		{
			db = new DBContext();
			List<JoinGroup_Master> result = null;
			// Both bounds are inclusive on the full timestamp, so a dtB at midnight leaves out
			// rows created later that day.
			result = db.JoinGroup_Master.Where(t => t.MaKH == maKH
			&& t.NgayTao >= dtA
			&& t.NgayTao <= dtB).OrderByDescending(t => t.ID_Master).ToList();
			return result;
		}
		public static string DeleteMaster(int idDanhMuc)
		{
			try
			{
				db = new DBContext();
				JoinGroup_Master item = null;
				item = db.JoinGroup_Master.Where(t => t.ID_Master == idDanhMuc).FirstOrDefault();
				// The master is removed and saved before its details are loaded in a second
				// context.
				db.JoinGroup_Master.Remove(item);
				db.SaveChanges();
				db = new DBContext();
				List<JoinGroup_Detail> items = null;
				items = db.JoinGroup_Detail.Where(t => t.ID_Master == idDanhMuc).ToList();
				if (items != null)
				{
					foreach (var i in items)
					{
						db.JoinGroup_Detail.Remove(i);
						// Each removal is saved separately, so an exception partway through leaves
						// the master and the earlier details deleted while the rest remain.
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
				JoinGroup_Master item = null;
				item = db.JoinGroup_Master.Where(t => t.ID_Master == idDanhMuc).FirstOrDefault();
				// This is the literal GetPendingMasters matches, so the master shows up in that
				// list again.
				item.TrangThai = "Chưa hoàn thành";
				db.Entry(item).State = EntityState.Modified;
				db.SaveChanges();
				db = new DBContext();
				List<JoinGroup_Detail> items = null;
				items = db.JoinGroup_Detail.Where(t => t.ID_Master == idDanhMuc).ToList();
				if (items != null)
				{
					foreach (var i in items)
					{
						// Only the status is cleared; NgayThaoTac keeps the time written by the
						// last UpdateDetailStatus.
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
