/*
 * Reads table zero from DBClass.GetTableData; a DBNull first cell also yields an empty string.
 */
using System.Data;

public class Class1
{
    //执行查询，返回第一行第一列的文本，无结果时返回空串
    public static string OperatorCommandStr(string sql)
    {
        DataTable dt = DBClass.GetTableData(sql).Tables[0];
        return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";
    }
}
