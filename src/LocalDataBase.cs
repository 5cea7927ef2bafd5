/// <summary>
/// 获得动态的坦克数据库
/// </summary>
class LocalDataBase
{
    /// <summary>
    /// 获得动态的坦克数据库
    /// </summary>
    public  static SqliteDatabase Dynamicdb
    {
        // The database is created on first access and reused afterwards.
        get {
            if (dynamicdb == null)
            {
                //通过sqlit构造函数找到 数据数据库
                dynamicdb = new SqliteDatabase("dynamic_db.sqlite");
            }
            return dynamicdb;
        }
    }

    public static SqliteDatabase Staticdb
    {
        get
        {
            if (staticdb == null)
            {
                staticdb = new SqliteDatabase("static_db.sqlite");
            }
            return staticdb;
        }
    }

    private static SqliteDatabase dynamicdb;

    private static SqliteDatabase staticdb;

    /// <summary>
    /// 数据表的名称. 静态目录表或动态内存表
    /// </summary>
    /// <param name="dbName"></param>
    /// <returns></returns>
    public static SqliteDatabase GetDatabase(DataBaseName dbName)
    {
        switch (dbName)
        {
            case DataBaseName.dynamicdb:
                // Any value other than dynamicdb falls through to the static database.
                return Dynamicdb;
            default:
                return Staticdb;
        }
    }


    /// <summary>
    /// 数据库名称
    /// </summary>
    /// <param name="dbName"></param>
    /// <returns></returns>
    public static string GetDatabaseName(DataBaseName dbName)
    {
        switch (dbName)
        {
            case DataBaseName.dynamicdb:
                // These names must match the files opened by Dynamicdb and Staticdb.
                return "dynamic_db.sqlite";
            default:
                return "static_db.sqlite";
        }
    }


}
