/*
 * A user control whose only code-behind behaviour is showing a status text, which ChengeInfo
 * replaces in TxtInfo.
 */
using System.Windows.Controls;

namespace photoMan.Controls
{
    /// <summary>
    /// 加载控件
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 改变信息
        /// </summary>
        /// <param name="LoandingInfo"></param>
        public void ChengeInfo(string LoandingInfo)
        {
            TxtInfo.Text = LoandingInfo;
        }
    }
}
