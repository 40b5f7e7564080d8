/*
 * Reads an Excel workbook with NPOI and returns the fifth-column values of the first sheet as one
 * comma-joined string. Reading starts at a caller-given row, and any failure shows a warning
 * window and returns null instead of throwing.
 */
using System;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.IO;
using NPOI.HSSF.Util;

namespace photoMan.Common
{
    public class ReadExcel
    {
        /// <summary>
        /// 读取第一个工作表中第五列的值，以逗号连接
        /// </summary>
        /// <param name="FileName">excel表名</param>
        public static string ReadBHLYExcel(string FileName, int startRow, string ExcelName)
        {
            String MysqlcolumnKey = null;
            try
            {
                using (FileStream fs = new FileStream(@FileName, FileMode.Open, FileAccess.Read))
                {
                    IWorkbook workbook = WorkbookFactory.Create(fs);

                    ISheet sheet = workbook.GetSheetAt(0);

                    IRow row;
                    StringBuilder sbArray = new StringBuilder();
                    // With startRow = 2 the loop starts at i = 1 and reads zero-based row 2, the
                    // third sheet row, continuing through LastRowNum. Rows that are absent are
                    // skipped, but an absent cell in an existing row still adds an empty entry.
                    for (int i = startRow - 1; i < sheet.LastRowNum; i++)
                    {
                        row = sheet.GetRow(i+1);

                        if (row != null)
                        {
                            sbArray.Append(row.GetCell(4)?.ToString()+",");
                        }
                    }
                    // TrimEnd strips every trailing comma, so empty fifth-column cells at the end
                    // also disappear.
                    MysqlcolumnKey = sbArray.ToString().TrimEnd(',');
                }
               
            }
            catch (Exception ex)
            {
                PromptMessageWindow pw = new PromptMessageWindow("请关闭文件重新选择\r\n" + ex.Message, "警告！");
                pw.Show();
            }

            return MysqlcolumnKey;
        }

      
    }
}
