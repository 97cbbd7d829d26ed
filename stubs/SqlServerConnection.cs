// Stand-in for SQL Server, which can't be had here. LINQ to SQL writes SQL Server's dialect
// whatever its connection is; this connection hands every call on to a SQLite connection (such as
// Mono.Data.Sqlite's) and rewrites the only two forms SQLite refuses: a leading "SELECT TOP (n)"
// becomes "LIMIT n", and the identity fetch after an insert becomes "; SELECT last_insert_rowid()".
// It reports a SQL Server 2008 version, so LINQ to SQL writes that version's dialect.
namespace Voodoo.Stubs
{
    using System.Data;
    using System.Data.Common;
    using System.Text.RegularExpressions;

    public class SqlServerConnection : DbConnection
    {
        readonly DbConnection inner;

        public SqlServerConnection(DbConnection sqlite)
        {
            inner = sqlite;
        }

        public override string ConnectionString { get { return inner.ConnectionString; } set { inner.ConnectionString = value; } }
        public override string Database { get { return inner.Database; } }
        public override string DataSource { get { return inner.DataSource; } }
        /// <summary>
        /// Gives this fixed version even while the connection is closed, unlike SqlConnection,
        /// whose ServerVersion throws until the connection is opened.
        /// </summary>
        public override string ServerVersion { get { return "10.00.1600"; } }
        public override ConnectionState State { get { return inner.State; } }
        public override void ChangeDatabase(string databaseName) { inner.ChangeDatabase(databaseName); }
        public override void Open() { inner.Open(); }
        public override void Close() { inner.Close(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new Transaction(this, inner.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new Command(this, inner.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }

        class Transaction : DbTransaction
        {
            readonly DbConnection connection;
            public readonly DbTransaction Inner;

            public Transaction(DbConnection connection, DbTransaction inner)
            {
                this.connection = connection;
                Inner = inner;
            }

            protected override DbConnection DbConnection { get { return connection; } }
            public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
            public override void Commit() { Inner.Commit(); }
            public override void Rollback() { Inner.Rollback(); }
        }

        class Command : DbCommand
        {
            static readonly Regex Top = new Regex(@"^\s*SELECT TOP \((?<n>[^)]+)\)(?<rest>.*)$", RegexOptions.Singleline);
            static readonly Regex Identity = new Regex(@"\s*SELECT CONVERT\(Int,\s*SCOPE_IDENTITY\(\)\)");
            DbConnection connection;
            Transaction transaction;
            readonly DbCommand inner;

            public Command(DbConnection connection, DbCommand inner)
            {
                this.connection = connection;
                this.inner = inner;
            }

            public override string CommandText
            {
                // Reading gives back the rewritten text rather than the text that was set, unlike
                // SqlCommand, which returns what it was given.
                get { return inner.CommandText; }
                set
                {
                    var text = Identity.Replace(value, "; SELECT last_insert_rowid()");
                    var top = Top.Match(text);
                    inner.CommandText = top.Success ? "SELECT" + top.Groups["rest"].Value + " LIMIT " + top.Groups["n"].Value : text;
                }
            }

            public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
            public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
            public override bool DesignTimeVisible { get; set; }
            public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
            protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
            protected override DbConnection DbConnection { get { return connection; } set { connection = value; } }

            protected override DbTransaction DbTransaction
            {
                get { return transaction; }
                set
                {
                    transaction = (Transaction)value;
                    inner.Transaction = transaction == null ? null : transaction.Inner;
                }
            }

            public override void Cancel() { inner.Cancel(); }
            public override int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }
            public override object ExecuteScalar() { return inner.ExecuteScalar(); }
            public override void Prepare() { inner.Prepare(); }
            protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }
            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return inner.ExecuteReader(behavior); }
        }
    }
}
