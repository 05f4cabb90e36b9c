/*
 * Reads one sheet of an Excel workbook into a DataTable whose cells are all strings. The file
 * extension picks the XSSF or HSSF reader, the sheet's first row becomes the column names, and
 * each later row with cells becomes a data row. Any exception makes the method return null, so
 * callers must check for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DataToPdf.Utils
{
    /// <summary>
    /// 用于和 NPOI 处理 Excel 相关的工具类.
    /// </summary>
    public static class NPOIExcelHelper
    {
        /// <summary>
        /// 将 excel 表单（.xls / .xlsx）转换为 DataTable.
        /// </summary>
        /// <param name="strFileName">表单文件名（包含完整路径）.</param>
        /// <param name="sheetIndex">表单索引（默认第一个表单）.</param>
        /// <returns></returns>
        public static DataTable ExcelToDataTable(string strFileName, int sheetIndex = 0)
        {
            DataTable dt = new DataTable();
            FileStream fileStream = null;
            IWorkbook wk = null;
            try
            {
                using (fileStream = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                {
                    // ".xlsx" is tested before ".xls" because ".xls" also matches inside ".xlsx";
                    // a name matching neither leaves wk null and an empty table is returned.
                    if (strFileName.IndexOf(".xlsx") > 0) // 2007 版本
                    {
                        wk = new XSSFWorkbook(fileStream);
                    }
                    else if (strFileName.IndexOf(".xls") > 0) // 2003 版本
                    {
                        wk = new HSSFWorkbook(fileStream);
                    }
                    if (wk != null)
                    {
                        ISheet sheet = wk.GetSheetAt(sheetIndex);// 取出第一个表单(Sheet).
                        IRow headerRow = sheet.GetRow(sheet.FirstRowNum); // 第一行通常为表头
                                                        // 获取表头内容行.
                        int cellCount = headerRow.LastCellNum;
                        // LastCellNum is one past the last cell index, so header cells 0 to 3 give
                        // cellCount 4 and four columns.
                        for (int j = 0; j < cellCount; j++)
                        {
                            ICell cell = headerRow.GetCell(j);
                            if (cell != null)
                            {
                                dt.Columns.Add(cell.ToString().ToLower());
                            }
                            else
                            {
                                // A missing header cell still gets a column (default name), so
                                // cell j stays in column j.
                                dt.Columns.Add();
                            }
                        }
                        // Data starts on the row after the header, so the header never appears as
                        // a data row.
                        for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                        {
                            IRow row = sheet.GetRow(i);
                            DataRow dataRow = dt.NewRow();
                            // Missing rows and rows with a negative FirstCellNum are skipped, so
                            // they add no empty DataRow.
                            if (row != null && row.FirstCellNum >= 0)
                            {
                                // Cells past cellCount are dropped, and cells before FirstCellNum
                                // stay DBNull.
                                for (int j = row.FirstCellNum; j < cellCount; j++)
                                {
                                    if (row.GetCell(j) != null)
                                    {
                                        dataRow[j] = row.GetCell(j).ToString();
                                    }
                                }
                                dt.Rows.Add(dataRow);
                            }
                        }
                    }
                    return dt;
                }
            }
            catch (Exception)
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                // A missing file, a bad sheetIndex or an absent header row all end here as null.
                return null;
            }
        }
    }
}
