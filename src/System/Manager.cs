/*
 * Keeps one lazily created shared instance that bundles the DefaultSettingDB, CSLog,
 * SettingPrinterDB, SettingPackDB and SettingSerialDB objects, which callers reach through
 * Manager.Ins. The static Log and ErrorLog helpers write system-log rows without using that
 * instance.
 */
using TORMENIX.Database.DBControl;

using MPS_PRO.Library.Constant;
using cyvania.Project.DBControl;
using MELBELIO.RESTAPI;
using MELBELIO.Library.RESTAPI;

namespace System
{
    public class Manager
    {
        private static Manager ins;
        /// <summary>
        /// Built on the first read; later reads return the same object, though the public
        /// constructor still lets code create separate instances.
        /// </summary>
        public static Manager Ins { get
            {
                if(ins == null)
                {
                    ins = new Manager();
                }
                return ins;
            } }


        public Manager() 
        {
            setting = new DefaultSettingDB();
            cslog = new CSLog(false);
            settingPrinter = new SettingPrinterDB(false);
            settingPack = new SettingPackDB(false);
            settingSerial = new SettingSerialDB(false);
        }

        public DefaultSettingDB setting;
        public CSLog cslog;
        public SettingPrinterDB settingPrinter;
        public SettingPackDB settingPack;
        public SettingSerialDB settingSerial;

        /// <summary>
        /// Each call builds a new SystemLogDB with false and inserts one row; Log and ErrorLog
        /// differ only in the category string passed first.
        /// </summary>
        public static void Log(string location, string title, string content, string query)
        {
            SystemLogDB log = new SystemLogDB(false);
            log.InsertItem("일반", location, title, content, query);
        }
        public static void ErrorLog(string location, string title, string content, string query)
        {
            SystemLogDB log = new SystemLogDB(false);
            log.InsertItem("오류", location, title, content, query);
        }
    }
}
