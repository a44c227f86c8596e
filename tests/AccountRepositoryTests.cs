/*
 * Checks account lookups and running-status updates against the database, with rows seeded by raw
 * SQL rather than through the repository, and every test starting from emptied tables so that IDs
 * and counts are exact.
 */
using System.Linq;
using Xunit;

namespace Devexpress.XtraTree.CommonData.Tests
{
    public class AccountRepositoryTests
    {
        public AccountRepositoryTests() { Db.Clear(); }

        /// <summary>
        /// Positional insert, so arguments must follow the table's own column order; a null becomes
        /// SQL NULL in Db.Sql.
        /// </summary>
        static void Account(int id, string maKH, string runningStatus, string trangThai) =>
            Db.Sql("INSERT INTO \"TaiKhoan\" VALUES (@p0, @p1, @p2, @p3)", id, maKH, runningStatus, trangThai);

        [Fact]
        public void LookUpAccounts()
        {
            // An empty table must give 0 rather than fail.
            Assert.Equal(0, AccountRepository.GetMaxAccountId());
            Account(7, "KH1", "Free", "Đã đăng nhập");
            Account(9, "KH1", null, null);
            Account(8, "KH2", null, null);

            var account = AccountRepository.GetAccountById(7);
            Assert.Equal(new object[] { 7, "KH1", "Free", "Đã đăng nhập" }, new object[] { account.ID, account.MaKH, account.RunningStatus, account.TrangThai });
            // A missing ID gives null.
            Assert.Null(AccountRepository.GetAccountById(1));
            Assert.Equal(new[] { 7, 9 }, AccountRepository.GetAccountsByCustomer("KH1").Select(t => t.ID).OrderBy(id => id));
            Assert.Equal(9, AccountRepository.GetMaxAccountId());
        }

        [Fact]
        public void CampaignTakesLoggedInAccountsThatAreNotRunning()
        {
            Account(1, "KH1", "Free", "Đã đăng nhập");
            Account(2, "KH1", "Running", "Đã đăng nhập");
            Account(3, "KH1", "Free", "Chưa đăng nhập");
            Account(4, "KH1", null, "Đã đăng nhập");
            Account(5, "KH2", "Free", "Đã đăng nhập");

            // Excluded: 2 is Running, 3 has TrangThai "Chưa đăng nhập", 5 belongs to KH2; 4 with a
            // null RunningStatus still counts as not running.
            Assert.Equal(new[] { 1, 4 }, AccountRepository.GetAccountsByCustomerForCampaign("KH1").Select(t => t.ID).OrderBy(id => id));
        }

        [Fact]
        public void TrackRunningAccounts()
        {
            Account(0, "KH1", "Free", null);
            Account(1, "KH1", "Running", null);
            Account(2, "KH1", null, null);

            Assert.True(AccountRepository.IsAccountRunning(1));
            Assert.False(AccountRepository.IsAccountRunning(0));
            // An ID with no row reads as not running.
            Assert.False(AccountRepository.IsAccountRunning(99));

            AccountRepository.UpdateRunningStatus(2, "Running");
            // The update works from any prior status, null or Free alike.
            AccountRepository.UpdateRunningStatus(0, "Running");
            Assert.Equal("0=Free,1=Running,2=Running", Db.Statuses("TaiKhoan", "ID", "RunningStatus"));

            // Every row becomes Free, whatever its status.
            AccountRepository.ResetAllRunningStatus();
            Assert.Equal("0=Free,1=Free,2=Free", Db.Statuses("TaiKhoan", "ID", "RunningStatus"));
        }
    }
}
