/*
 * Declares the attributes that the reflection-based table mapping reads: TableAttribute on a class
 * gives its database and table, ColumnAttribute on properties gives column names and marks the
 * primary key, and WebValueAttribute attaches a name string to a property.
 */
using System;

/// <summary>
/// sql对象化的表类型
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class TableAttribute : System.Attribute
{
    /// <summary>
    /// 表所在数据库
    /// </summary>
    public DataBaseName database { get; set; }
    /// <summary>
    /// 表名
    /// </summary>
    public TableName tableName { get; set; }
}
/// <summary>
/// sql对象化的表属性列类型
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
public class ColumnAttribute : System.Attribute
{
    // 列名
    public string columnName { get; set; }
    // 列类型
    public ColumnType columnType { get; set; }
    /// <summary>
    /// 主键
    /// </summary>
    public bool PrimaryKey { get; set; }
}

/// <summary>
/// Holds only a name in webValueName, and may be applied several times to one property.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
public class WebValueAttribute : System.Attribute
{
    public string webValueName { get; set; }
}
