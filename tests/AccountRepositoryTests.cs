using Xunit;

namespace Devexpress.XtraTree.CommonData.Tests
{
    public class AccountRepositoryTests
    {
        public AccountRepositoryTests() { Db.Clear(); }

        static void Account(int id, string maKH, string runningStatus, string trangThai) =>
            Db.Sql("INSERT INTO \"TaiKhoan\" VALUES (@p0, @p1, @p2, @p3)", id, maKH, runningStatus, trangThai);

        [Fact]
        public void GetAccountByIdReturnsTheRow()
        {
            Account(7, "KH1", "Free", "Đã đăng nhập");
            var account = AccountRepository.GetAccountById(7);
            Assert.Equal(new object[] { 7, "KH1", "Free", "Đã đăng nhập" }, new object[] { account.ID, account.MaKH, account.RunningStatus, account.TrangThai });
            Assert.Null(AccountRepository.GetAccountById(8));
        }
    }
}
