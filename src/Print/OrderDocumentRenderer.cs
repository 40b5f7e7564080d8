/*
 * Fills a print FlowDocument for order mode: for each borrow detail it appends one row to the
 * table row group named rowsDetails, with six cells, each styled by the BorderedCell resource.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Windows.Controls;

using System.Windows.Forms;
using photoModel;

namespace photoMan.Print
{
    /// <summary>
    /// 订单模式的打印。
    /// </summary>
    internal class OrderDocumentRenderer : IDocumentRenderer
    {
        


        public void Render(FlowDocument doc, object data, List<BorrowDetails> dataDetail)
        {
            // Rows are appended after whatever the template's group already holds, in list order;
            // an empty detail list adds none.
            TableRowGroup rowsDetails = doc.FindName("rowsDetails") as TableRowGroup; //获取款式的详细行
            Style borderStyle = doc.Resources["BorderedCell"] as Style;
            Style borderNollStyle = doc.Resources["BorderedCellNollBorder"] as Style;
            

            foreach (BorrowDetails detail in dataDetail)
            {
                // Cell order here is product name, colour, brand name, SKU, spec mark and the
                // GiveUpTakePhoto value; it sets which column of the printed table each value
                // falls under.
                TableRow r = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run(detail.ProductName)));
                cell.Style = borderStyle;
                r.Cells.Add(cell);
                cell = new TableCell(new Paragraph(new Run(detail.ProductColor)));
                cell.Style = borderStyle;
                r.Cells.Add(cell);
                cell = new TableCell(new Paragraph(new Run(detail.MDBrand.BrandName)));
                cell.Style = borderStyle;
                r.Cells.Add(cell);
                cell = new TableCell(new Paragraph(new Run(detail.ProductSku)));
                cell.Style = borderStyle;
                r.Cells.Add(cell);
                cell = new TableCell(new Paragraph(new Run(detail.SpecMark)));
                cell.Style = borderStyle;
                r.Cells.Add(cell);
                cell = new TableCell(new Paragraph(new Run(detail.GiveUpTakePhoto)));
                cell.Style = borderStyle;
                r.Cells.Add(cell);


                rowsDetails.Rows.Add(r);
            }
            
            
            
           
        }

        
    }
}
