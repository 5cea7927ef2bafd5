/*
 * Maps classes marked with TableAttribute and ColumnAttribute onto rows of a local database by
 * building SQL text through reflection. Queries read T's TableAttribute, format a select, run it
 * through GetDBData, which turns each result row into a column-to-value dictionary, and hand those
 * to ValueTool.PraseLocalToClass to build objects. Inserts, updates and deletes build one script
 * with the GetObjects*SQL methods and run it in a single BatchExecuteScript call. Values are
 * written inline as single-quoted literals after EscapeSql doubles their quotes. Every method
 * reads TableAttribute from T, so T must carry one, or the table lookup is null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

public static class LocalDataDAO
{
    #region Table查询
    /// <summary>
    /// Matches on the primary key column from GetPrimaryKeyForSQL and keeps only the first row;
    /// returns default(T) when T has no key column or no row matches. For example, id 5 with key
    /// ["id","Id"] on table X runs "select * from X where id = '5'".
    /// </summary>
    public static T GetObjectInfoById<T>(object id)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null) return default(T);
        var data = GetDBData(string.Format("select * from {0} where {1} = '{2}'", table.tableName, key[0], EscapeSql(id)), table.database).FirstOrDefault();
        return data == null ? default(T) : ValueTool.PraseLocalToClass<T>(data);
    }
    /// <summary>
    /// Filters on the fixed column st_id rather than the key; the key lookup serves only to return
    /// default(T) when T has no primary key column.
    /// </summary>
    public static T GetDyRoleByStId<T>(object stId)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null) return default(T);
        var data = GetDBData(string.Format("select * from {0} where st_id = '{1}'", table.tableName, EscapeSql(stId)), table.database).FirstOrDefault();
        return data == null ? default(T) : ValueTool.PraseLocalToClass<T>(data);
    }
    /// <summary>
    /// Sorts by id descending and takes the first row, so it returns the row with the largest id;
    /// all rows are fetched into an array before FirstOrDefault picks one.
    /// </summary>
    public static T GetLastDyMap<T>()
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null) return default(T);
        var data = GetDBData(string.Format("select * from {0} order by id desc", table.tableName), table.database).FirstOrDefault();
        return data == null ? default(T) : ValueTool.PraseLocalToClass<T>(data);
    }
    /// <summary>
    /// Returns every row whose roleId column matches, in ascending id order, without checking for a
    /// primary key; with no match, an empty array is passed to the parser.
    /// </summary>
    public static T[] GetStGunsByRoleId<T>(object roleId)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var data = GetDBData(string.Format("select * from {0} where {1} = '{2}' order by id asc", table.tableName, "roleId", EscapeSql(roleId)), table.database);
        return data == null ? null : ValueTool.PraseLocalToClass<T[]>(data); ;
    }
    /// <summary>
    /// Same pattern as the st_id lookups but matches the stgun_id column.
    /// </summary>
    public static T GetDyGunByStId<T>(object stId)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null) return default(T);
        var data = GetDBData(string.Format("select * from {0} where stgun_id = '{1}'", table.tableName, EscapeSql(stId)), table.database).FirstOrDefault();
        return data == null ? default(T) : ValueTool.PraseLocalToClass<T>(data);
    }
    /// <summary>
    /// Returns all rows whose action column matches, ordered by ascending id.
    /// </summary>
    public static T[] GetStUpgradesByAction<T>(object action)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var data = GetDBData(string.Format("select * from {0} where {1} = '{2}' order by id asc", table.tableName, "action", EscapeSql(action)), table.database);
        return data == null ? null : ValueTool.PraseLocalToClass<T[]>(data); ;
    }
    /// <summary>
    /// Matches the difficult column and keeps only the first row returned.
    /// </summary>
    public static T GetStEndlessByDifficult<T>(object difficult)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null) return default(T);
        var data = GetDBData(string.Format("select * from {0} where difficult = '{1}'", table.tableName, EscapeSql(difficult)), table.database).FirstOrDefault();
        return data == null ? default(T) : ValueTool.PraseLocalToClass<T>(data);
    }
    /// <summary>
    /// Matches st_id and returns the first row, or default(T) when T has no key or nothing matches.
    /// </summary>
    public static T GetDyMaterialByStId<T>(object stId)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null) return default(T);
        var data = GetDBData(string.Format("select * from {0} where st_id = '{1}'", table.tableName, EscapeSql(stId)), table.database).FirstOrDefault();
        return data == null ? default(T) : ValueTool.PraseLocalToClass<T>(data);
    }
    public static T GetDyMissionByStId<T>(object stId)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null) return default(T);
        var data = GetDBData(string.Format("select * from {0} where st_id = '{1}'", table.tableName, EscapeSql(stId)), table.database).FirstOrDefault();
        return data == null ? default(T) : ValueTool.PraseLocalToClass<T>(data);
    }
    /// <summary>
    /// Returns all rows whose type column matches, ordered by ascending id.
    /// </summary>
    public static T[] GetDyPurchasesByType<T>(object type)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var data = GetDBData(string.Format("select * from {0} where {1} = '{2}' order by id asc", table.tableName, "type", EscapeSql(type)), table.database);
        return data == null ? null : ValueTool.PraseLocalToClass<T[]>(data); ;
    }

    /// <summary>
    /// Returns null for a null or empty id list before any query runs.
    /// </summary>
    public static T[] GetObjectsInfoByIds<T>(string[] ids)
    {
        if (ids == null || ids.Length == 0)
            return null;
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null)
            return null;
        // ArrayToString with needMark quotes and escapes each id, so ["1","a'b"] becomes "in
        // ('1','a''b')".
        var data = GetDBData(string.Format("select * from {0} where {1} in ({2})", table.tableName, key[0], ArrayToString(ids, true)), table.database);
        return data == null ? null : ValueTool.PraseLocalToClass<T[]>(data); ;
    }
    /// <summary>
    /// Reads only the key column. Each value is cast straight from object to E, so E must be the
    /// exact runtime type of the values the query returns.
    /// </summary>
    public static E[] GetObjectIds<T, E>()
    {
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null) return null;
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        return GetDBOneColumnValues<T, E>(string.Format("select {0} from {1}", key[0], table.tableName), table.database); ;
    }

    /// <summary>
    /// Loads every row of T's table with no filter or ordering.
    /// </summary>
    public static T[] GetAllObjects<T>()
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var data = GetDBData(string.Format("select * from {0}", table.tableName), table.database);
        return data == null ? null : ValueTool.PraseLocalToClass<T[]>(data);
    }
    #endregion

    #region Table增删改
    /// <summary>
    /// All objects go into one multi-row insert statement run as a single script.
    /// </summary>
    public static void InsertObjects<T>(params T[] objs)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var db = table.database;
        LocalDataBase.GetDatabase(db).BatchExecuteScript(GetObjectsInsertSQL<T>(objs));
    }
    /// <summary>
    /// Removes all given objects with one "delete ... in (...)" statement keyed on the primary key;
    /// unlike insert and update this takes an array, not params.
    /// </summary>
    public static void DeleteObjectsById<T>(T[] objs)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var db = table.database;
        LocalDataBase.GetDatabase(db).BatchExecuteScript(GetObjectsDeleteSQL<T>(objs));
    }
    /// <summary>
    /// Runs one update statement per object, all concatenated into a single script.
    /// </summary>
    public static void UpdateObjectsById<T>(params T[] objs)
    {
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var db = table.database;
        LocalDataBase.GetDatabase(db).BatchExecuteScript(GetObjectsUpdateSQL<T>(objs));
    }
    #endregion

    #region 执行SQL
    #region 拼接SQL
    public static string GetObjectsInsertSQL<T>(T[] objs)
    {
        if (objs == null || objs.Length < 1)
            return string.Empty;
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var tableName = table.tableName;
        var propsList = GetColumnListForSQL<T>();
        // Cuts the three characters after the opening parenthesis, i.e. a leading "id,", so the
        // column list matches GetColumnValueForSQL, which skips the id column; "(id,name,level)"
        // becomes "(name,level)". This assumes the first listed column is id.
        var propsForValue = propsList.Remove(1, 3);
        var insertSql = new StringBuilder(string.Format("insert into {0}{1} values", tableName, propsForValue));
        foreach (var item in objs)
            insertSql.Append(string.Format("{0},", GetColumnValueForSQL(item)));
        // Drops the trailing comma after the last value tuple and ends the statement, giving e.g.
        // "insert into T(name,level) values('a','1'),('b','2');".
        return insertSql.ToString().Substring(0, insertSql.Length - 1) + ";";
    }
    public static string GetObjectsUpdateSQL<T>(T[] objs)
    {
        if (objs == null || objs.Length < 1)
            return string.Empty;
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var tableName = table.tableName;
        var updateSql = new StringBuilder();
        var key = GetPrimaryKeyForSQL<T>();
        if (key == null)
            return string.Empty;
        foreach (var item in objs)
            updateSql.Append(string.Format("update {0} set {1} where {2} = '{3}';", tableName, GetUpdateKV(item), key[0], EscapeSql(typeof(T).GetProperty(key[1]).GetValue(item, null))));
        return updateSql.ToString();
    }
    public static string GetObjectsDeleteSQL<T>(T[] objs)
    {
        if (objs == null || objs.Length < 1)
            return string.Empty;
        var table = System.Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        var tableName = table.tableName;
        var primaryKey = GetPrimaryKeyForSQL<T>();
        if (primaryKey == null)
            return string.Empty;
        // Each key value is escaped and wrapped in quotes here, so ArrayToString is called without
        // needMark and only joins them with commas.
        return string.Format("delete from {0} where {1} in ({2});", tableName, primaryKey[0], ArrayToString(objs.Select(obj => string.Format("'{0}'", EscapeSql(typeof(T).GetProperty(primaryKey[1]).GetValue(obj, null)))).ToArray()));
    }
    #endregion

    #region 执行SQL
    /// <summary>
    /// 获取单列的Array 如select id from tableName
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sql"></param>
    /// <returns></returns>
    public static E[] GetDBOneColumnValues<T, E>(string sql, DataBaseName dbName)
    {
        // Echoes the query text to the console before running it; the overload with an attached
        // database does not.
        System.Console.WriteLine(sql);
        var data = LocalDataBase.GetDatabase(dbName).ExecuteQuery(sql);
        // Takes the first column of each row; an empty result gives an empty array.
        return data.Rows.Select(row => (E)row.FirstOrDefault().Value).ToArray();
    }
    public static E[] GetDBOneColumnValues<T, E>(string sql, DataBaseName dbName, DataBaseName attchDb, string DbNickName)
    {
        // Passes attchDb.ToString() and the nickname through to ExecuteQuery together with the
        // query.
        var data = LocalDataBase.GetDatabase(dbName).ExecuteQuery(sql, attchDb.ToString(), DbNickName);
        return data.Rows.Select(row => (E)row.FirstOrDefault().Value).ToArray();
    }

    /// <summary>
    /// 获取多列的Dict
    /// </summary>
    /// <param name="sql"></param>
    /// <returns></returns>
    public static Dictionary<string, object>[] GetDBData(string sql, DataBaseName dbName)
    {
        var data = LocalDataBase.GetDatabase(dbName).ExecuteQuery(sql);
        // Each DataRow is used directly as its column-name-to-value dictionary; rows are copied
        // into an array, never returning null.
        return data.Rows.Select<DataRow, Dictionary<string, object>>(row => row).ToArray();
    }
    public static Dictionary<string, object>[] GetDBData(string sql, DataBaseName dbName, DataBaseName attchDb, string DbNickName)
    {
        // This overload resolves attchDb through LocalDataBase.GetDatabaseName before passing it
        // on.
        var data = LocalDataBase.GetDatabase(dbName).ExecuteQuery(sql, LocalDataBase.GetDatabaseName(attchDb).ToString(), DbNickName);
        return data.Rows.Select<DataRow, Dictionary<string, object>>(row => row).ToArray();
    }

    /// <summary>
    /// 拿到单行的值
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="dbName"></param>
    /// <returns></returns>
    public static Dictionary<string, object> GetDBOneData(string sql, DataBaseName dbName)
    {
        // Runs the full query and keeps the first row, or returns null when there is none.
        var objects = GetDBData(sql, dbName);
        if (objects.Length > 0)
            return objects[0];
        else
            return null;
    }
    public static Dictionary<string, object> GetDBOneData(string sql, DataBaseName dbName, DataBaseName attchDb, string DbNickName)
    {
        var objects = GetDBData(sql, dbName, attchDb, DbNickName);
        if (objects.Length > 0)
            return objects[0];
        else
            return null;
    }

    /// <summary>
    /// 执行0返回的sql
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="dbName"></param>
    public static void ExecuteScripts(string sql, DataBaseName dbName)
    {
        // For statements with no result set, such as scripts built by the GetObjects*SQL methods.
        LocalDataBase.GetDatabase(dbName).BatchExecuteScript(sql);
    }
    #endregion
    #endregion

    #region 依靠反射
    // 获取列名列表（）
    private static string GetColumnListForSQL<T>()
    {
        // Collects column names of properties carrying ColumnAttribute, in the order GetProperties
        // returns them; inherit is false, so only attributes declared on the property itself
        // count.
        var columns = typeof(T).GetProperties().Select(prop => System.Attribute.GetCustomAttribute(prop, typeof(ColumnAttribute), false) as ColumnAttribute).Where(attr => attr != null).Select(attr => attr.columnName).ToArray();
        return string.Format("({0})", ArrayToString(columns));
    }
    // 获取主键的列名与属性名
    public static string[] GetPrimaryKeyForSQL<T>()
    {
        // Scans properties in order and stops at the first ColumnAttribute with PrimaryKey set, so
        // further key columns are ignored.
        var props = typeof(T).GetProperties();
        ColumnAttribute t = null;
        string[] key = null;
        for (int i = 0; i < props.Length; i++)
        {
            t = System.Attribute.GetCustomAttribute(props[i], typeof(ColumnAttribute), false) as ColumnAttribute;
            if (t != null && t.PrimaryKey)
            {
                key = new string[]
                {
                    t.columnName,
                    props[i].Name
                };
                break;
            }
        }
        // Either null, which callers treat as no key, or [column name, property name].
        return key;
    }
    // 获取值列表
    private static string GetColumnValueForSQL<T>(T obj)
    {
        var columns = new List<string>();
        var props = typeof(T).GetProperties();
        foreach (var prop in props)
        {
            var attr = System.Attribute.GetCustomAttribute(prop, typeof(ColumnAttribute), false) as ColumnAttribute;
            // Skips the column named exactly "id", matched case-sensitively, so inserted rows
            // carry no id value.
            if (attr != null && !attr.columnName.Equals("id"))
                columns.Add((string.Format("'{0}'", EscapeSql(prop.GetValue(obj, null)))));
        }
        return string.Format("({0})", ArrayToString(columns.ToArray()));
    }
    // 获取更新用的键值列表
    private static string GetUpdateKV<T>(T obj)
    {
        var columns = new List<string>();
        var props = typeof(T).GetProperties();
        foreach (var prop in props)
        {
            var attr = System.Attribute.GetCustomAttribute(prop, typeof(ColumnAttribute), false) as ColumnAttribute;
            if (attr != null)
                columns.Add(string.Format("{0}='{1}'", attr.columnName, EscapeSql(prop.GetValue(obj, null))));
        }
        // Gives pairs such as "id='3',name='a'"; every mapped column is included.
        return string.Format("{0}", ArrayToString(columns.ToArray()));
    }
    #endregion

    #region 静态方法
    // 将数组转为字符串
    private static string ArrayToString(System.Array arrs, bool needMark = false, string splite = ",")
    {
        // A null or empty array gives an empty string, which turns an "in" list into "in ()".
        if (arrs == null || arrs.Length < 1) return string.Empty;
        var sb = new StringBuilder();
        foreach (var item in arrs)
            sb.Append(string.Format("{0}{1}{0}{2}", needMark ? "'" : string.Empty, needMark ? EscapeSql(item) : item, splite));
        // Removes only the last character, which strips the whole trailing separator only when it
        // is one character long.
        return sb.ToString().Substring(0, sb.Length - 1);
    }
    // 转义字符串中的单引号
    private static string EscapeSql(object value)
    {
        // Null becomes an empty string; single quotes are doubled, so it's becomes it''s, keeping
        // the value inside its quoted literal.
        return value == null ? string.Empty : value.ToString().Replace("'", "''");
    }
    #endregion
}
