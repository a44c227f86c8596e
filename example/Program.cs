using System;
using System.Collections.Generic;
using System.Linq;
using Devexpress.XtraTree.CommonData;

namespace Example
{
    /// <summary>
    /// Prints, for the customer code (MaKH) given on the command line, the accounts that a campaign
    /// may use and the customer's jobs of each kind that wait for a run, with their detail counts.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            var maKH = args[0];
            Console.WriteLine("Customer " + maKH);
            Print("Accounts a campaign may use", AccountRepository.GetAccountsByCustomerForCampaign(maKH),
                t => "account " + t.ID + ", " + (t.RunningStatus ?? "no running status"));
            Print("Join groups, pending", JoinGroup_BUS.GetPendingMasters(maKH),
                m => Job(m.ID_Master, m.NgayTao, JoinGroup_BUS.GetDetails(m.ID_Master).Count));
            Print("Posts to groups, pending", PostToGroup_BUS.GetPendingMasters(maKH),
                m => Job(m.ID_Master, m.NgayTao, PostToGroup_BUS.GetDetails(m.ID_Master).Count));
            Print("Comments on posts, errored", CommentToPostRepository.GetErrorMastersByCustomer(maKH),
                m => Job(m.ID_Master, m.NgayTao, CommentToPostRepository.GetDetailsByMaster(m.ID_Master).Count));
            Print("Messages to friends, unfinished", SentMesFriendData.GetUnfinishedMasters(maKH),
                m => Job(m.ID_Master, m.NgayTao, SentMesFriendData.GetDetails(m.ID_Master).Count));
        }

        static void Print<T>(string title, List<T> items, Func<T, string> line)
        {
            Console.WriteLine(title + ": " + items.Count);
            foreach (var item in items)
                Console.WriteLine("  " + line(item));
        }

        static string Job(int id, DateTime? created, int details) =>
            "job " + id + ", created " + (created?.ToString("yyyy-MM-dd HH:mm") ?? "-") + ", " + details + " details";
    }
}
