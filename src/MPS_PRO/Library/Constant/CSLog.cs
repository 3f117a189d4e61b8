/*
 * Records usage history in three SQLite tables: application start times, application exit times,
 * and which UI control was used on which page. Constructing with isSetup true creates the tables
 * and their columns first, and every construction then prunes rows older than one month.
 * SaveSystemOnData writes a start row and hooks process exit to write the matching stop row.
 * EventsLog walks a page's visual tree and wires control events to ClickLog, which inserts one row
 * per event. The three Get methods return a table newest first as a DataView for binding.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MELBELIO.Library;
using MELBELIO.Library.Database;
using cyvania;
using cyvania.Controls;

namespace MPS_PRO.Library.Constant
{
    public class CSLog
    {
        [DllImport("user32.dll")]
        static extern bool SetCursorPos(int X, int Y);

        /// <summary>
        /// Table names shared by setup, inserts, reads and pruning; each spelling must match across
        /// all of them, since it is also the stored table name.
        /// </summary>
        private readonly string DBSystenON = "SystenON";
        private readonly string DBSystemOFF = "SystemOFF";
        private readonly string DBClickLog = "clickLog";

        private readonly string indexField = "id";

        /// <summary>
        /// Pass isSetup true at least once so the tables exist before any insert or select;
        /// creation and column adds are left to the SQLite helper on repeat runs.
        /// </summary>
        public CSLog(bool isSetup = false)
        {
            if (isSetup)
            {
                var db = new SQLite();
                db.CreateTable(DBSystenON, indexField);
                db.AddColumn(DBSystenON, "time", SQLite.DataType.TEXT);

                db.CreateTable(DBSystemOFF, indexField);
                db.AddColumn(DBSystemOFF, "time", SQLite.DataType.TEXT);

                db.CreateTable(DBClickLog, indexField);
                db.AddColumn(DBClickLog, "target_page", SQLite.DataType.TEXT);
                db.AddColumn(DBClickLog, "target_name", SQLite.DataType.TEXT);
                db.AddColumn(DBClickLog, "target_time", SQLite.DataType.TEXT);
            }

            // Runs on every construction, so each new CSLog instance triggers another one-month
            // purge.
            DeleteLog();
        }

        public void SaveSystemOnData()
        {
            var db = new SQLite();
            db.Insert(DBSystenON,
                 ("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
            );

            // Each call adds another handler, so calling this twice writes two stop rows when the
            // process exits.
            AppDomain.CurrentDomain.ProcessExit += SaveSystemOffData;
        }

        private void SaveSystemOffData(object sender, EventArgs e)
        {
            var db = new SQLite();
            db.Insert(DBSystemOFF,
                 ("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
            );
        }



        /// <summary>
        /// Ordering by a text column still gives newest first, because the stored yyyy-MM-dd
        /// HH:mm:ss format sorts the same way as time.
        /// </summary>
        public DataView GetDBClickLogData()
        {
            var db = new SQLite();
            var wheres = new Clause();
            wheres.SetOrder("target_time", Clause.OrderType.DESC);

            return db.Select(DBClickLog, wheres).DefaultView;
        }

        public DataView GetDBSystenON()
        {
            var db = new SQLite();
            var wheres = new Clause();
            wheres.SetOrder("time", Clause.OrderType.DESC);

            return db.Select(DBSystenON, wheres).DefaultView;
        }

        public DataView GetDBSystemOFF()
        {
            var db = new SQLite();
            var wheres = new Clause();
            wheres.SetOrder("time", Clause.OrderType.DESC);

            return db.Select(DBSystemOFF, wheres).DefaultView;
        }

        /// <summary>
        /// The timestamp is taken when the row is written, not when the user acted.
        /// </summary>
        public void ClickLog(string targetid, string pageName)
        {
            var db = new SQLite();
            db.Insert(DBClickLog,
                 ("target_page", pageName),
                 ("target_name", targetid),
                 ("target_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
            );
        }

        /// <summary>
        /// Depth-first walk of the visual tree under parent, attaching a logging handler to each
        /// recognised control; only elements already in the visual tree are reached. Calling it
        /// twice on the same tree attaches duplicate handlers and doubles every log row.
        /// </summary>
        public void EventsLog(DependencyObject parent, string PageName)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is Control control)
                {                    
                    // Type patterns are tested top to bottom and the first match wins, so a
                    // control matching more than one case is only wired by the earliest one.
                    switch (control)
                    {
                        case TextBox textbox:
                            // For an unnamed TextBox the text is read when focus arrives, so the
                            // logged value is whatever the box holds at that moment.
                            textbox.GotFocus += (sender, e) => ClickLog(control.Name == "" ? textbox.Text : control.Name, PageName);
                            break;
                        case DataGrid datagrid:
                            datagrid.MouseLeftButtonDown += (sender, e) => ClickLog(control.Name, PageName);
                            break;
                        case Button button:
                            // An unnamed button falls back to its Content text, or null when
                            // Content is null.
                            button.Click += (sender, e) => ClickLog(control.Name == "" ? button.Content?.ToString() : control.Name, PageName);
                            break;
                        case ZENMETRODataGrid dnbdatagrid:
                            dnbdatagrid.OnRowSelect += (sender, e) => ClickLog(control.Name, PageName);
                            break;
                        case ZENMETROComboBox dnbcombobox:
                            dnbcombobox.SelectionChanged += (sender, e) => ClickLog(control.Name, PageName);
                            break;
                        case ZENMETROToggleButton dnbtoggle:
                            dnbtoggle.OnChangeState += (sender, e) => ClickLog(control.Name, PageName);
                            break;
                        case TabItem tabItem:
                            tabItem.MouseDown += (sender, e) => ClickLog(control.Name, PageName);
                            break;
                        case ZENMETRODatePicker dnbdatepicker:
                            dnbdatepicker.SelectedDateChanged += (sender, e) => ClickLog(control.Name, PageName);
                            break;                        
                    };
                }
                // Recursion continues into every child, including controls already wired, so
                // nested controls inside a matched control are also logged.
                EventsLog(child,PageName);
            }
        }

        public void DeleteLog()
        {
            SQLite db = new SQLite();
            string day;
            // Cutoff is one month before now in the same zero-padded, largest-unit-first format,
            // so the string comparison below matches chronological order.
            day = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd HH:mm:ss");
            db.SelectQuery($" delete from {DBSystenON} where reg_date < '{day}'");
            db.SelectQuery($" delete from {DBSystemOFF} where reg_date < '{day}'");
            db.SelectQuery($" delete from {DBClickLog} where reg_date < '{day}'");

        }

    }
}
