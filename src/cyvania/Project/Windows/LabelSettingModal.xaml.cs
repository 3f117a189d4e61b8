/*
 * Edits a label's title and type, then saves them through MELBELIO.RESTAPI.SetLabelInfo.Request
 * and closes.
 */
using Microsoft.Win32;
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Windows
{
    /// <summary>
    /// LabelSettingModal.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LabelSettingModal : Window
    {
        private readonly string Index = "";
        public LabelSettingModal(string hmllIdx, string Title, string Type)
        {
            InitializeComponent();
            GetTypeList();
            Index = hmllIdx;
            hmllTitle.Text = Title;
            // GetTypeList runs first, so the combo box already holds the items that SelectValue
            // must match.
            hmllType.SelectValue(Type);
            Manager.Ins.cslog.EventsLog(MainForm, this.GetType().Name);
        }
        private void GetTypeList()
        {

            hmllType.AddComboBoxItem("라벨", "라벨");
            hmllType.AddComboBoxItem("영수증", "영수증");
        }

        
        
        private void ColseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SaveLineNameButton_Click(object sender, RoutedEventArgs e)
        {
            // Sends the stored Index, the edited title, the selected type and "Y" at fixed
            // argument positions, with every other argument empty. The window closes right after
            // the call.
            MELBELIO.RESTAPI.SetLabelInfo.Request(Index, hmllTitle.Text, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", hmllType.GetSelectedItemData().ToString(), "Y", "", "", "");
            Close();
        }
    }
}
