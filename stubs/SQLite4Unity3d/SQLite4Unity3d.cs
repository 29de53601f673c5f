// Stand-in for SQLite4Unity3d: it hands on to the real sqlite-net-pcl package. The game's SQLite calls
// (SQLiteConnection, TableQuery<T>, SQLiteOpenFlags, CreateFlags, [Table], [PrimaryKey], [AutoIncrement])
// bind to sqlite-net's own types through Game.csproj's global `using SQLite;`; this file only keeps the
// namespace alive for `using SQLite4Unity3d;` and declares no name of sqlite-net's.
namespace SQLite4Unity3d
{
    internal static class HandsOnToSqliteNet { }
}
