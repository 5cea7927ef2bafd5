using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 动态参数  对应的是每一列的 数据
/// </summary>
public class DataRow: Dictionary<string, object>
{
    /// <param name="column">键值 应该理解为 特定  属性</param>
    public new object this[string column]
    {
        get
        {
            // A missing column returns null rather than throwing, so null can mean absent or a
            // stored null.
            if (this.ContainsKey(column))
            {
                return base[column];
            }
            else
                return null;
        }
        set
        {
            // An unknown column is added instead of throwing.
            if (this.ContainsKey(column))
            {
                base[column] = value;
            }
            else
                this.Add(column, value);
        }
    }
}

public class DataTable
{
    public DataTable()
    {
        this.Columns = new List<string>();
        this.Rows = new List<DataRow>();
    }

    /// <summary>
    /// 属性名称  在这个列表里有说明
    /// </summary>
    public List<string> Columns
    {
        get;
        set;
    }

    /// <summary>
    /// 每行的数据 可以理解为 是每个 角色add以后  包含的参数
    /// </summary>
    public List<DataRow> Rows
    {
        get;
        set;
    }

    /// <summary>
    /// 找到 第几行的数据
    /// 角色  添加			ID,	元素攻击 元素攻击范围     元素攻击值 物理魔法抗性 增益效果数值 ..属性
    /// 第几行的    ===	1	0	0	0	0	0	0
    /// </summary>
    /// <param name="row">具体行数的索引</param>
    public DataRow this[int row]
    {
        // A bad index throws from List.
        get { return this.Rows[row]; }
    }

    /// <summary>
    /// 添加多少行数据  Dictionary  键值  字典的中的键值  
    /// </summary>
    public void AddRow(object[] values)
    {
        // Values map by position to Columns, so their count must match exactly.
        if (values.Length != Columns.Count)
        {
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
        }

        DataRow newRow = new DataRow();
        for (int x = 0; x < values.Length; x++)
        {
            // With duplicate column names, the later value overwrites the earlier one.
            newRow[Columns[x]] = values[x];
        }
        this.Rows.Add(newRow);
    }
}
