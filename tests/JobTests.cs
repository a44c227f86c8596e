/*
 * Runs four theories once per job kind, each receiving only the kind's table name and looking up
 * its Kind. Every case starts from emptied tables, seeds masters and details with raw SQL whose
 * table names are built from Kind.Table, acts through the Kind's delegates on that kind's
 * repository class, and checks the outcome through those delegates or by reading the tables back.
 * Kinds differ only in the status that marks a waiting master and in whether a detail update also
 * writes a text column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Devexpress.XtraTree.CommonData.Tests
{
    /// <summary>
    /// The four kinds of job, each through its own repository class; masters and details are
    /// reduced to their IDs so that one test serves every kind.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Status-returning delegates are expected to give "OK" on success and anything else for a
        /// missing ID; DetailColumn is null when a detail update writes no extra column.
        /// </summary>
        public class Kind
        {
            public string Table, Waiting, DetailColumn;
            public Func<int> MaxId;
            public Func<int, int?> Master;
            public Func<string, IEnumerable<int>> Masters, WaitingMasters;
            public Func<string, DateTime, DateTime, IEnumerable<int>> MastersByDate;
            public Func<int, string, string> UpdateMasterStatus;
            public Func<int, IEnumerable<int>> Details;
            public Func<int, string, string> UpdateDetailStatus;
            public Func<int, string> DeleteMaster, PutBack;
        }

        /// <summary>
        /// Waiting status of three kinds; CommentToPost waits under "Lỗi" instead.
        /// </summary>
        const string Pending = "Chưa hoàn thành";

        /// <summary>
        /// Keyed by Table, so table names must stay unique or building the dictionary throws.
        /// </summary>
        static readonly Dictionary<string, Kind> Kinds = new[]
        {
            new Kind
            {
                // JoinGroup and PostToGroup set no DetailColumn, so RecordProgress skips the
                // extra-column check for them.
                Table = "JoinGroup", Waiting = Pending, MaxId = JoinGroup_BUS.GetMaxID,
                Master = id => JoinGroup_BUS.GetMaster(id)?.ID_Master,
                Masters = maKH => JoinGroup_BUS.GetMasters(maKH).Select(m => m.ID_Master),
                WaitingMasters = maKH => JoinGroup_BUS.GetPendingMasters(maKH).Select(m => m.ID_Master),
                MastersByDate = (maKH, a, b) => JoinGroup_BUS.GetMastersByDate(maKH, a, b).Select(m => m.ID_Master),
                UpdateMasterStatus = JoinGroup_BUS.UpdateMasterStatus,
                Details = id => JoinGroup_BUS.GetDetails(id).Select(d => d.ID_Detail),
                UpdateDetailStatus = JoinGroup_BUS.UpdateDetailStatus,
                DeleteMaster = JoinGroup_BUS.DeleteMaster, PutBack = JoinGroup_BUS.ResetMaster,
            },
            new Kind
            {
                Table = "PostToGroup", Waiting = Pending, MaxId = PostToGroup_BUS.GetMaxID,
                Master = id => PostToGroup_BUS.GetMaster(id)?.ID_Master,
                Masters = maKH => PostToGroup_BUS.GetMasters(maKH).Select(m => m.ID_Master),
                WaitingMasters = maKH => PostToGroup_BUS.GetPendingMasters(maKH).Select(m => m.ID_Master),
                MastersByDate = (maKH, a, b) => PostToGroup_BUS.GetMastersByDate(maKH, a, b).Select(m => m.ID_Master),
                UpdateMasterStatus = PostToGroup_BUS.UpdateMasterStatus,
                Details = id => PostToGroup_BUS.GetDetails(id).Select(d => d.ID_Detail),
                UpdateDetailStatus = PostToGroup_BUS.UpdateDetailStatus,
                DeleteMaster = PostToGroup_BUS.DeleteMaster, PutBack = PostToGroup_BUS.ResetMaster,
            },
            new Kind
            {
                Table = "CommentToPost", Waiting = "Lỗi", DetailColumn = "NoiDung_REP", MaxId = CommentToPostRepository.GetMaxMasterId,
                Master = id => CommentToPostRepository.GetMasterById(id)?.ID_Master,
                Masters = maKH => CommentToPostRepository.GetMastersByCustomer(maKH).Select(m => m.ID_Master),
                WaitingMasters = maKH => CommentToPostRepository.GetErrorMastersByCustomer(maKH).Select(m => m.ID_Master),
                MastersByDate = (maKH, a, b) => CommentToPostRepository.GetMastersByCustomerAndDate(maKH, a, b).Select(m => m.ID_Master),
                UpdateMasterStatus = CommentToPostRepository.UpdateMasterStatus,
                Details = id => CommentToPostRepository.GetDetailsByMaster(id).Select(d => d.ID_Detail),
                UpdateDetailStatus = (id, status) => CommentToPostRepository.UpdateDetailStatus(id, status, "written"),
                DeleteMaster = CommentToPostRepository.DeleteMaster, PutBack = CommentToPostRepository.MarkMasterAsError,
            },
            new Kind
            {
                Table = "SentMesFriend", Waiting = Pending, DetailColumn = "TenFBThaoTac", MaxId = SentMesFriendData.GetMaxMasterId,
                Master = id => SentMesFriendData.GetMaster(id)?.ID_Master,
                Masters = maKH => SentMesFriendData.GetMasters(maKH).Select(m => m.ID_Master),
                WaitingMasters = maKH => SentMesFriendData.GetUnfinishedMasters(maKH).Select(m => m.ID_Master),
                MastersByDate = (maKH, a, b) => SentMesFriendData.GetMastersByDate(maKH, a, b).Select(m => m.ID_Master),
                UpdateMasterStatus = SentMesFriendData.UpdateMasterStatus,
                Details = id => SentMesFriendData.GetDetails(id).Select(d => d.ID_Detail),
                UpdateDetailStatus = (id, status) => SentMesFriendData.UpdateDetailStatus(id, status, "written"),
                DeleteMaster = SentMesFriendData.DeleteMaster, PutBack = SentMesFriendData.ResetMaster,
            },
        }.ToDictionary(k => k.Table);

        /// <summary>
        /// One row per kind, holding only its name, so each theory runs four times.
        /// </summary>
        public static IEnumerable<object[]> AllKinds => Kinds.Keys.Select(name => new object[] { name });

        /// <summary>
        /// Base time for NgayTao; FindJobs offsets it to probe the bounds of the date range.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2026, 12, 1, 9, 0, 0);

        /// <summary>
        /// xUnit makes a new instance per case, so each case starts from empty tables.
        /// </summary>
        public JobTests() { Db.Clear(); }

        /// <summary>
        /// Positional insert assuming column order ID, customer, status, creation time; a missing
        /// ngayTao stores NULL.
        /// </summary>
        static void Master(Kind k, int id, string maKH, string status, DateTime? ngayTao = null) =>
            Db.Sql($"INSERT INTO \"{k.Table}_Master\" VALUES (@p0, @p1, @p2, @p3)", id, maKH, status, ngayTao);

        /// <summary>
        /// NgayThaoTac and any extra text column stay NULL so later checks see only what an update
        /// wrote.
        /// </summary>
        static void Detail(Kind k, int id, int master, string status) =>
            Db.Sql($"INSERT INTO \"{k.Table}_Detail\" (\"ID_Detail\", \"ID_Master\", \"TrangThai\") VALUES (@p0, @p1, @p2)", id, master, status);

        static object Read(Kind k, string sql) => Db.Sql(sql.Replace("@T", k.Table));

        /// <summary>
        /// Gives, for example, "10=OK,11=-,12=-", ordered by ID with "-" for a null status.
        /// </summary>
        static object DetailStatuses(Kind k) => Db.Statuses(k.Table + "_Detail", "ID_Detail", "TrangThai");

        [Theory, MemberData(nameof(AllKinds))]
        public void FindJobs(string kind)
        {
            var k = Kinds[kind];
            // An empty table must give 0.
            Assert.Equal(0, k.MaxId());
            Master(k, 1, "KH1", k.Waiting, T0);
            Master(k, 2, "KH1", "OK", T0.AddHours(1));
            Master(k, 3, "KH1", k.Waiting, T0.AddHours(2));
            Master(k, 4, "KH1", k.Waiting, T0.AddHours(2).AddSeconds(1));
            Master(k, 6, "KH2", k.Waiting, T0.AddHours(1));

            // No master 5 exists, so the maximum is 6 and looking up 5 gives null.
            Assert.Equal(6, k.MaxId());
            Assert.Equal(2, k.Master(2));
            Assert.Null(k.Master(5));
            Assert.Equal(new[] { 1, 2, 3, 4 }, k.Masters("KH1").OrderBy(id => id));
            // Both bounds count: master 3 at exactly T0 plus two hours is in, master 4 a second
            // later is out; status is not filtered, so 2 stays, and order is newest first.
            Assert.Equal(new[] { 3, 2, 1 }, k.MastersByDate("KH1", T0, T0.AddHours(2)));
            // Waiting KH1 masters newest first; 2 is left out by its OK status and 6 by its
            // customer.
            Assert.Equal(new[] { 4, 3, 1 }, k.WaitingMasters("KH1"));
        }

        [Theory, MemberData(nameof(AllKinds))]
        public void RecordProgress(string kind)
        {
            var k = Kinds[kind];
            // Master 2 is never inserted, so detail 12 belongs to no master and must stay
            // untouched.
            Master(k, 1, "KH1", null);
            Detail(k, 10, 1, null);
            Detail(k, 11, 1, null);
            Detail(k, 12, 2, null);

            Assert.Equal("OK", k.UpdateMasterStatus(1, "Đang chạy"));
            // A missing master must give something other than "OK".
            Assert.NotEqual("OK", k.UpdateMasterStatus(5, "Đang chạy"));
            Assert.Equal("Đang chạy", Read(k, "SELECT \"TrangThai\" FROM \"@T_Master\""));
            Assert.Equal(new[] { 10, 11 }, k.Details(1).OrderBy(id => id));

            // Only detail 10 changes: its status becomes OK, its NgayThaoTac is stamped with the
            // local time, and its extra column, if any, gets the "written" text the wrapper
            // passed.
            k.UpdateDetailStatus(10, "OK");
            Assert.Equal("10=OK,11=-,12=-", DetailStatuses(k));
            var done = (DateTime)Read(k, "SELECT \"NgayThaoTac\" FROM \"@T_Detail\" WHERE \"ID_Detail\" = 10");
            Assert.InRange(done, DateTime.Now.AddMinutes(-1), DateTime.Now);
            if (k.DetailColumn != null)
                Assert.Equal("written", Read(k, $"SELECT \"{k.DetailColumn}\" FROM \"@T_Detail\" WHERE \"ID_Detail\" = 10"));
        }

        [Theory, MemberData(nameof(AllKinds))]
        public void DeleteJobWithItsDetails(string kind)
        {
            var k = Kinds[kind];
            Master(k, 1, "KH1", null);
            Master(k, 2, "KH1", null);
            Detail(k, 10, 1, null);
            Detail(k, 11, 1, null);
            Detail(k, 12, 2, null);

            // A failed delete must leave all three details; count(*) arrives as a long, hence 3L.
            Assert.NotEqual("OK", k.DeleteMaster(5));
            Assert.Equal(3L, Read(k, "SELECT count(*) FROM \"@T_Detail\""));

            // Deleting master 1 takes its details 10 and 11 with it, but not 12 of master 2.
            Assert.Equal("OK", k.DeleteMaster(1));
            Assert.Equal("2", Read(k, "SELECT string_agg(\"ID_Master\"::text, ',') FROM \"@T_Master\""));
            Assert.Equal("12", Read(k, "SELECT string_agg(\"ID_Detail\"::text, ',') FROM \"@T_Detail\""));
        }

        [Theory, MemberData(nameof(AllKinds))]
        public void PutJobBackForAnotherRun(string kind)
        {
            var k = Kinds[kind];
            Master(k, 1, "KH1", "OK");
            Detail(k, 10, 1, "OK");
            Detail(k, 11, 1, "Lỗi");
            Detail(k, 12, 2, "OK");

            // Put back on an OK master: it returns to the waiting status and the statuses of its
            // own details are cleared to NULL, while detail 12 of master 2 keeps OK.
            Assert.Equal("OK", k.PutBack(1));
            Assert.Equal(k.Waiting, Read(k, "SELECT \"TrangThai\" FROM \"@T_Master\""));
            // The reset master is listed as waiting again.
            Assert.Equal(new[] { 1 }, k.WaitingMasters("KH1"));
            Assert.Equal("10=-,11=-,12=OK", DetailStatuses(k));
        }
    }
}
