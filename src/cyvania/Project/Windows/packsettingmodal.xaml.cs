/*
 * Edits one pack setting made of an order and a weight. The constructor fills the two text boxes
 * from its arguments and attaches the library's input validators to them. The save handler turns
 * the current text into either an insert or an update through SettingPackDB, depending on whether
 * an index was supplied. After the window closes, callers can read IsUpdate to learn whether a
 * save went through.
 */
using cyvania.Project.DBControl;
using System;
using System.Drawing.Printing;
using System.Windows;
using cyvania.Controls;

namespace cyvania.Project.Windows
{
    /// <summary>
    /// PackSettingModal.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PackSettingModal : Window
    {
        /// <summary>
        /// Becomes true only on the save path, after the insert or update call returns; closing by
        /// the close button or failing the empty check leaves it false.
        /// </summary>
        public bool IsUpdate = false;
        /// <summary>
        /// An empty value means the dialog creates a new row; any other value is the key of the row
        /// to update.
        /// </summary>
        private readonly string Idx = "";

        public PackSettingModal(string idx, string order, string weight)
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);
            RegisterInputValid();
            Idx = idx;
            WeightTextBox.Text = weight;
            OrderTextBox.Text = order;
        }

        private void RegisterInputValid()
        {
            MELBELIO.Library.DataValidation.ValueValidator.RegisterValidOnlyNumber(WeightTextBox);
            MELBELIO.Library.DataValidation.ValueValidator.RegisterValidOnlyInteger(OrderTextBox);
        }

        private void ColseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SaveLineNameButton_Click(object sender, RoutedEventArgs e)
        {
            SettingPackDB settingPackDB = new SettingPackDB(false);
            string weight = WeightTextBox.Text;
            string order = OrderTextBox.Text;

            // Only null or empty text is rejected here, so a value such as a single space reaches
            // the database call.
            if (String.IsNullOrEmpty(weight) || String.IsNullOrEmpty(order))
            {
                ZENMETROMessageBox.Error("저장 실패", "데이터를 입력해주세요.");
                return;
            }

            // For example, opening with idx "" inserts a new row, while idx "7" updates row "7"
            // with the edited order and weight.
            if (string.IsNullOrEmpty(Idx))
            {
                settingPackDB.InsertItem(order, weight);
            }
            else
            {
                settingPackDB.UpdateItem(Idx, order, weight);
            }
            IsUpdate = true;
            Close();
        }
    }
}
