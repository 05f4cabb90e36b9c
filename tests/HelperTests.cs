/*
 * Tests NPOIExcelHelper.ExcelToDataTable and SerializeHelper on files kept in a temporary
 * directory. Workbook builds real .xlsx or .xls files with NPOI, and each test edits the sheet
 * through its callback. The table tests check column names, kept and skipped rows, cell values and
 * the null result on failure. The serialization tests check round trips, overwriting, null and a
 * type mismatch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace DataToPdf.Utils.Tests
{
    public class HelperTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own directory, and
        /// Dispose deletes it with all its contents.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// 用 NPOI 写出一个表单文件，第一行为表头.
        /// </summary>
        private string Workbook(string name, Action<ISheet> fill, params string[] header)
        {
            // A name ending in ".xlsx" gives the newer XSSF format; any other name gives the older
            // HSSF (.xls) format.
            IWorkbook wk = name.EndsWith(".xlsx") ? new XSSFWorkbook() : new HSSFWorkbook();
            ISheet sheet = wk.CreateSheet();
            IRow row = sheet.CreateRow(0);
            for (int j = 0; j < header.Length; j++)
            {
                row.CreateCell(j).SetCellValue(header[j]);
            }
            // The header row is written first so that the callback can also change it, as the gap
            // test does by removing a header cell.
            fill(sheet);
            string file = Path.Combine(dir, name);
            using (FileStream fs = File.Create(file))
            {
                wk.Write(fs);
            }
            return file;
        }

        [Theory]
        [InlineData("t.xlsx")]
        [InlineData("t.xls")]
        public void ExcelToDataTable_ReadsSheet(string name)
        {
            string file = Workbook(name, sheet =>
            {
                IRow row = sheet.CreateRow(1);
                row.CreateCell(0).SetCellValue("Bob");
                row.CreateCell(1).SetCellValue(3);
                row.CreateCell(2).SetCellValue("beyond");
                sheet.CreateRow(3);
                sheet.CreateRow(4).CreateCell(1).SetCellValue("x");
            }, "Name", "AGE");

            DataTable dt = NPOIExcelHelper.ExcelToDataTable(file);

            // Headers are expected in lower case, and the third data cell, which has no header,
            // adds no column.
            Assert.Equal(new[] { "name", "age" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Row 2 is never created and row 3 has no cells, so only rows 1 and 4 count. Row 4 has
            // a value only in column 1, so column 0 reads as DBNull.
            Assert.Equal(2, dt.Rows.Count);
            // The numeric cell 3 is expected back as the string "3".
            Assert.Equal(new object[] { "Bob", "3" }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { DBNull.Value, "x" }, dt.Rows[1].ItemArray);
        }

        [Fact]
        public void ExcelToDataTable_HeaderWithMissingCellOrOnLaterRow()
        {
            string file = Workbook("gap.xlsx", sheet =>
            {
                // Removing the middle header cell leaves a gap, and the table gives that column
                // the DataTable default name "Column1".
                sheet.GetRow(0).RemoveCell(sheet.GetRow(0).GetCell(1));
                IRow row = sheet.CreateRow(1);
                row.CreateCell(0).SetCellValue("Bob");
                row.CreateCell(1).SetCellValue("x");
                row.CreateCell(2).SetCellValue(3);
            }, "Name", "", "AGE");

            DataTable dt = NPOIExcelHelper.ExcelToDataTable(file);

            Assert.Equal(new[] { "name", "Column1", "age" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "Bob", "x", "3" }, dt.Rows[0].ItemArray);

            file = Workbook("later.xlsx", sheet =>
            {
                sheet.CreateRow(1).CreateCell(0).SetCellValue("Bob");
                // Shifting rows 0 to 1 down by two moves the header to row 2 and the data to row
                // 3. The test expects the header to be found there.
                sheet.ShiftRows(0, 1, 2);
            }, "Name");

            dt = NPOIExcelHelper.ExcelToDataTable(file);

            Assert.Equal("name", dt.Columns[0].ColumnName);
            Assert.Equal(new object[] { "Bob" }, dt.Rows.Cast<DataRow>().Single().ItemArray);
        }

        [Fact]
        public void ExcelToDataTable_GivesNullOnFailure()
        {
            Assert.Null(NPOIExcelHelper.ExcelToDataTable(Path.Combine(dir, "missing.xlsx")));
            // Sheet index 1 is out of range for a workbook that has only one sheet.
            Assert.Null(NPOIExcelHelper.ExcelToDataTable(Workbook("one.xlsx", s => { }, "A"), 1));
            // "Name" and "NAME" clash once headers are lower-cased, and the result is null rather
            // than an exception.
            Assert.Null(NPOIExcelHelper.ExcelToDataTable(Workbook("dup.xlsx", s => { }, "Name", "NAME")));
        }

        [Fact]
        public void ExcelToDataTable_OtherFileNameGivesEmptyTable()
        {
            string file = Path.Combine(dir, "data.csv");
            File.WriteAllText(file, "Name");

            // A file that is not .xlsx or .xls gives an empty table, not null.
            Assert.Empty(NPOIExcelHelper.ExcelToDataTable(file).Columns);
        }

        [Fact]
        public void Serialize_ReplacesFileAndUnSerializeLoadsItBack()
        {
            string file = Path.Combine(dir, "list.xml");
            // The file starts longer than the serialized list, so the read-back only succeeds if
            // the old content is fully replaced.
            File.WriteAllText(file, new string('x', 10000));
            List<string> list = new List<string> { "a", "b" };

            SerializeHelper.Serialize(file, list);

            Assert.Equal(list, SerializeHelper.UnSerialize<List<string>>(file));
        }

        [Fact]
        public void UnSerialize_NullAndOtherContract()
        {
            string file = Path.Combine(dir, "null.xml");
            SerializeHelper.Serialize(file, null);
            Assert.Null(SerializeHelper.UnSerialize<object>(file));

            SerializeHelper.Serialize(file, new List<string>());
            // The file holds a List<string> contract, so reading it as int throws
            // SerializationException.
            Assert.Throws<SerializationException>(() => SerializeHelper.UnSerialize<int>(file));
        }
    }
}
