using MELBELIO.Library.DataValidation;
using MELBELIO.RESTAPI;
using cyvania.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TORMENIX.Database.DBControl;

namespace cyvania.Project.Pages
{
    /// <summary>
    /// LoginPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginPage : Page
    {
        /// <summary>
        /// MainWindow builds this page before its frame has content, so nothing here navigates.
        /// Hiding the title buttons here, not on Loaded, keeps it before any DashboardPage that
        /// MainWindow queues afterwards and that shows them again.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();
            Manager.Ins.cslog.EventsLog(MainForm, GetType().Name);
            MainWindow.Instance.ActiveTitleButtons(false);
        }

        /// <summary>
        /// Signs in again with the stored token ID after a restart and fills User.* as MainWindow
        /// does on its token path; false when the server no longer knows the token ID.
        /// </summary>
        public bool AutoLoginInfo()
        {
            CSLogin csLoginDB = new CSLogin();
            Dictionary<string, string> response = GetUserToken.RequestLogin(csLoginDB.token_id);
            if (response == null)
                return false;

            SetUser(response, csLoginDB.token);
            return true;
        }

        static void SetUser(Dictionary<string, string> response, string token)
        {
            User.USER_NAME = response["hmmNM"];
            User.USER_TOKEN_ID = response["hmtTokenID"];
            User.USER_TOKEN = token;
            User.USER_ID = response["hmtMemberID"];
            User.SellerCD = response["SellerCD"];
        }

        private void LoginBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ControlValidator.IsFalse(LoginIDTextBox.GetVaildWithMessageBox("이메일"))) return;
            if (ControlValidator.IsFalse(LoginPWTextBox.GetVaildWithMessageBox("비밀번호"))) return;

            Login("N");
        }

        /// <summary>
        /// ForceLogin "Y" ends a session the member already has; it is sent only after the user
        /// confirms a DUPLICATE answer.
        /// </summary>
        void Login(string forceLogin)
        {
            Dictionary<string, string> response = GetUserAPI.RequestLogin(LoginIDTextBox.Text, LoginPWTextBox.Password, forceLogin);
            if (response == null)
            {
                ZENMETROMessageBox.Error("로그인 실패", "서버에 연결할 수 없습니다. 잠시 후 다시 시도해주세요.");
                return;
            }

            if (response["result"] == "DUPLICATE")
            {
                if (ZENMETROMessageBox.Confirm("중복 로그인", response["msg"] + " 기존 접속을 종료하고 로그인하시겠습니까?"))
                    Login("Y");
                return;
            }
            if (response["result"] != "OK")
            {
                ZENMETROMessageBox.Error("로그인 실패", response["msg"]);
                return;
            }

            SetUser(response, response["token"]);
            // MainWindow signs in with these at the next start.
            CSLogin csLoginDB = new CSLogin();
            csLoginDB.token_id = response["hmtTokenID"];
            csLoginDB.token = response["token"];

            MainWindow.MovePage(new DashboardPage());
        }

        private void LoginInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                LoginBtn_Click(sender, e);
        }
    }
}
