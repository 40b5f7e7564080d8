/*
 * Fills a loaded FlowDocument template with a header object and its borrow detail lines.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using photoModel;

namespace photoMan.Print
{
    /// <summary>
    /// 打印文档的填充
    /// </summary>
    public interface IDocumentRenderer
    {
        void Render(FlowDocument doc, object data, List<BorrowDetails> dataDetail);
    }
}
