/*
 * Dashboard page that, on creation, enables the main window's title buttons, logs its type name
 * and replaces the shared default and printer settings objects; its one button opens the meat
 * label page.
 */
using System;
using TORMENIX.Database.DBControl;
using cyvania.Project.DBControl;
using cyvania.Project.Windows;
using System.Windows;
using System.Windows.Controls;

namespace cyvania.Project.Pages
{
	public partial class DashboardPage : Page
	{
		public DashboardPage()
		{
			InitializeComponent();
			MainWindow.Instance.ActiveTitleButtons(true);

			Manager.Ins.cslog.EventsLog(MainForm, GetType().Name);

			Manager.Ins.setting = new DefaultSettingDB();
			Manager.Ins.settingPrinter = new SettingPrinterDB(false);
			
		}
		
		private void MeatLabelButton_Click(object sender, RoutedEventArgs e)
		{
			MainWindow.MovePage(new MeatLabel());
		}
	}
}
