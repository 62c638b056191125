/*
 * Entity Framework 6 model over MySQL: three plain entity classes and a DbContext that exposes
 * them as ObjectSets, so pages can call DeleteObject as well as LINQ. Database initialization is
 * turned off, so the tables must already exist, and table names are the singular class names. An
 * interceptor rewrites one query the provider sends.
 */
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using MySql.Data.MySqlClient;

namespace WykqModel
{
	public class Wy_admin
	{
		public int id { get; set; }
		public string Yhm { get; set; }
		public string mm { get; set; }
		public string Email { get; set; }
	}

	public class Wy_ygkq
	{
		public int id { get; set; }
		public int khn { get; set; }
	}

	public class Wy_rjzc
	{
		public int id { get; set; }
		public string jqm { get; set; }
		public string zcm { get; set; }
	}

	[DbConfigurationType(typeof(MySql.Data.Entity.MySqlEFConfiguration))]
	public class WykqEntities : DbContext
	{
		static WykqEntities()
		{
			Database.SetInitializer<WykqEntities>(null);
		}

		public WykqEntities() : base("name=WykqEntities")
		{
		}

		public ObjectSet<Wy_admin> Wy_admin => CreateSet<Wy_admin>();
		public ObjectSet<Wy_ygkq> Wy_ygkq => CreateSet<Wy_ygkq>();
		public ObjectSet<Wy_rjzc> Wy_rjzc => CreateSet<Wy_rjzc>();

		private ObjectSet<T> CreateSet<T>() where T : class
		{
			ObjectSet<T> set = ((IObjectContextAdapter)this).ObjectContext.CreateObjectSet<T>();
			// Results are buffered instead of streamed, so every row is read before a loop
			// continues. This lets SaveChanges run inside a foreach over the query, as the login
			// page's delete loop does.
			set.Streaming = false;
			return set;
		}

		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
			modelBuilder.Entity<Wy_admin>();
			modelBuilder.Entity<Wy_ygkq>();
			modelBuilder.Entity<Wy_rjzc>();
		}
	}

	// Named in the connection string: MySql.Data 6.9 fails on MariaDB collations without an Id.
	public class CollationInterceptor : BaseCommandInterceptor
	{
		public override bool ExecuteReader(string sql, CommandBehavior behavior, ref MySqlDataReader returnValue)
		{
			// Only the exact text SHOW COLLATION is replaced, by the same query with an Id filter.
			// Returning false for any other command lets it run unchanged.
			returnValue = sql == "SHOW COLLATION" ? new MySqlCommand(sql + " WHERE Id IS NOT NULL", ActiveConnection).ExecuteReader(behavior) : null;
			return returnValue != null;
		}
	}
}
