/*
 * Reads one sheet of a spreadsheet file into a DataTable and prints its column names and rows,
 * tab-separated. It then writes the table to a file with SerializeHelper and reads that file back
 * to report the row count.
 */
using System;
using System.Data;
using System.Linq;
using DataToPdf.Utils;

namespace DataToPdf.Example
{
    /// <summary>
    /// 示例：读取表单并打印，保存为文件后再读回.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: dotnet run --project example -- FILE [SHEET] [OUT]");
                return 1;
            }
            string file = args[0];
            // The optional second argument is the zero-based sheet index; int.Parse throws if it
            // is not a number.
            int sheetIndex = args.Length > 1 ? int.Parse(args[1]) : 0;
            // With no third argument the output path is the input path plus ".xml", so "a.xlsx"
            // becomes "a.xlsx.xml".
            string outFile = args.Length > 2 ? args[2] : file + ".xml";
            DataTable dt = NPOIExcelHelper.ExcelToDataTable(file, sheetIndex);
            if (dt == null)
            {
                Console.WriteLine("Cannot read " + file);
                return 1;
            }
            Console.WriteLine(string.Join("\t", dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
            foreach (DataRow row in dt.Rows)
            {
                Console.WriteLine(string.Join("\t", row.ItemArray));
            }
            dt.TableName = "Sheet" + sheetIndex; // DataContractSerializer 需要表名.
            SerializeHelper.Serialize(outFile, dt);
            DataTable loaded = SerializeHelper.UnSerialize<DataTable>(outFile);
            Console.WriteLine("Loaded " + loaded.Rows.Count + " rows from " + outFile);
            return 0;
        }
    }
}
