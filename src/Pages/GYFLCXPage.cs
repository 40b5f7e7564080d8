/*
 * Shows a DataGrid whose rows are numbered from 1 in their headers and whose row-header toggle
 * button is kept in step with row selection and row details. A click on the toggle walks up the
 * visual tree to its row and sets that row's selection from the current details state. When
 * details visibility changes, the row's selection and the toggle's IsChecked are both set, and the
 * toggle is found with GetTemplateChildByName, a recursive search of the visual tree by name. When
 * the grid loads, its select-all button is disabled and made invisible.
 */
using photoBLL;
using photoModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace photoMan.Pages
{
    /// <summary>
    /// Page that displays all of the Catagories
    /// </summary>
    public partial class GYFLCXPage : Page
    {
        public GYFLCXPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// rownumber
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Header is a space followed by the 1-based row index, so the row at index 0 shows "
            // 1" and the row at index 9 shows " 10".
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }

        /// <summary>
        ///  set datagrid row of single selection col Toggleutton selection status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {

            DependencyObject dependencyObject = (DependencyObject)e.OriginalSource;
            // The click may come from an element nested inside the toggle, so parents are climbed
            // until a DataGridRow is reached or GetParent returns null at the root.
            while ((!(dependencyObject is DataGridRow)) && (dependencyObject != null))
            {
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }

            if (dependencyObject is DataGridRow)
            {
                // Selection is set opposite to the current details state: a row with details
                // showing is deselected, and a row with details hidden is selected.
                if ((dependencyObject as DataGridRow).DetailsVisibility == Visibility.Visible)
                {
                    (dependencyObject as DataGridRow).IsSelected = false;
                }
                else
                {
                    (dependencyObject as DataGridRow).IsSelected = true;
                }
            }
        }

        /// <summary>
        ///  set  datagrid row singled click show detail 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_RowDetailsVisibilityChanged(object sender, DataGridRowDetailsEventArgs e)
        {

            DataGridRow dataGridRow = e.Row;
            // The toggle sits inside the row's template, so the row's visual subtree is searched
            // for its name; if nothing matches, the row is left unchanged.
            FrameworkElement elementTmp = GetTemplateChildByName(dataGridRow, "RowHeaderToggleButton");
            if (elementTmp != null)
            {
                // Visible details mean a selected row with a checked toggle, and hidden details
                // mean an unselected row with an unchecked toggle.
                if (dataGridRow.DetailsVisibility == Visibility.Visible)
                {
                    dataGridRow.IsSelected = true;
                    (elementTmp as ToggleButton).IsChecked = true;
                }
                else
                {
                    dataGridRow.IsSelected = false;
                    (elementTmp as ToggleButton).IsChecked = false;
                }
            }
        }

        /// <summary>
        /// get  elements of datagrid row cosume
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static FrameworkElement GetTemplateChildByName(DependencyObject parent, string name)
        {
            // Depth-first search: each child's Name is tested before its own subtree is searched,
            // so the first match in that order wins, and null comes back only after the whole
            // subtree under parent has been searched.
            int count = VisualTreeHelper.GetChildrenCount(parent);
            ;
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is FrameworkElement && ((FrameworkElement)child).Name == name)
                {
                    return child as FrameworkElement;
                }
                FrameworkElement match = GetTemplateChildByName(child, name);
                if (match != null)
                    return match;
            }
            return null;
        }

        /// <summary>
        /// clear single row selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            // Relies on the grid's template nesting a Border, a ScrollViewer and a Grid as
            // successive first children, with the select-all Button as the first child of that
            // Grid.
            Visual firstVisual = VisualTreeHelper.GetChild(dataGrid, 0) as Border;

            Visual firstChildVisual = VisualTreeHelper.GetChild(firstVisual, 0) as ScrollViewer;

            Visual gridVisual = VisualTreeHelper.GetChild(firstChildVisual, 0) as Grid;

            Button selectButton = VisualTreeHelper.GetChild(gridVisual, 0) as Button;
            //Select_button  
            if (selectButton != null)
            {
                // clear datagrid select row status  
                if (selectButton.Command != null && selectButton.Command == DataGrid.SelectAllCommand)
                {
                    // The button is disabled and made fully transparent rather than removed, so it
                    // keeps its layout slot but can neither be seen nor run the select-all
                    // command.
                    selectButton.IsEnabled = false;
                    selectButton.Opacity = 0;
                }
            }
        }
    }
}
