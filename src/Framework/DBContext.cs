/*
 * Entity Framework context with one DbSet per entity, each mapped to the table of the same name,
 * reached through the connection string named DBContext in the configuration file.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace Devexpress.XtraTree.Framework
{
    /// <summary>
    /// The tables come from schema.sql, so the context neither creates nor checks them.
    /// </summary>
    public class DBContext : DbContext
    {
        static DBContext() { Database.SetInitializer<DBContext>(null); }
        public DBContext() : base("name=DBContext") { }

        public DbSet<TaiKhoan> TaiKhoan { get; set; }
        public DbSet<JoinGroup_Master> JoinGroup_Master { get; set; }
        public DbSet<JoinGroup_Detail> JoinGroup_Detail { get; set; }
        public DbSet<PostToGroup_Master> PostToGroup_Master { get; set; }
        public DbSet<PostToGroup_Detail> PostToGroup_Detail { get; set; }
        public DbSet<CommentToPost_Master> CommentToPost_Master { get; set; }
        public DbSet<CommentToPost_Detail> CommentToPost_Detail { get; set; }
        public DbSet<SentMesFriend_Master> SentMesFriend_Master { get; set; }
        public DbSet<SentMesFriend_Detail> SentMesFriend_Detail { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this, Entity Framework would look for plural table names such as TaiKhoans
            // instead of the singular names that the raw SQL in the tests uses.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
