using System;
using System.IO;
using cyvania.Project.DBControl;
using MELBELIO.Library.Database;
using MPS_PRO.Library.Constant;
using TORMENIX.Database.DBControl;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace cyvania.Tests
{
    /// <summary>
    /// Starts the stand-in label service on a free loopback port and points the program at it
    /// through LABELSERVICE_URL. Every test shares this one collection, since the program keeps one
    /// SQLite file beside the assembly and its session in the static User class.
    /// </summary>
    public sealed class StationFixture : IDisposable
    {
        readonly WebApplication server;

        public StationFixture()
        {
            // A fresh local database, with the tables MainWindow sets up at start.
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\" + SQLiteDefault.DEFAULD_DB_NAME);
            new CSLog(true);
            new SystemLogDB(true);
            new SettingPrinterDB(true);
            new SettingPackDB(true);
            new SettingSerialDB(true);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string url = "http://127.0.0.1:" + port;
            server = LabelService.Server.Build(new[] { "--urls", url });
            server.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("LABELSERVICE_URL", url);
        }

        /// <summary>
        /// Signs the seeded member in as the login page does, forcing out any earlier session, and
        /// fills User.* from the answer.
        /// </summary>
        public static void SignIn()
        {
            var answer = MELBELIO.RESTAPI.GetUserAPI.RequestLogin(Email, Password, "Y");
            User.USER_NAME = answer["hmmNM"];
            User.USER_TOKEN_ID = answer["hmtTokenID"];
            User.USER_ID = answer["hmtMemberID"];
            User.SellerCD = answer["SellerCD"];
            User.USER_TOKEN = answer["token"];
        }

        public const string Email = "station@cyvania.local";
        public const string Password = "station1234";

        public void Dispose() => server.StopAsync().GetAwaiter().GetResult();
    }

    [CollectionDefinition("station")]
    public class StationCollection : ICollectionFixture<StationFixture>
    {
    }
}
