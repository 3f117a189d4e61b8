/*
 * Shows a developer login dialog that checks the password box's text against one fixed string. The
 * box must first pass the validator. A match shows a success box, sets DialogResult to true and
 * closes the window. A mismatch shows an error box and keeps the window open. Pressing Enter runs
 * the same check, and typing toggles a placeholder label.
 */
using MELBELIO.Library.DataValidation;
using cyvania.Controls;
using System;
using System.Windows;
using System.Windows.Input;

namespace cyvania.Project.Windows
{
    /// <summary>
    /// LoginDev.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginDev : Window
    {
        public LoginDev()
        {
            InitializeComponent();
        }

        private void LoginBtn_Click(object sender, RoutedEventArgs e)
        {
            // Returns early when the validator rejects the box, for example when it is empty. Its
            // message box is shown using the given label and message.
            if (ControlValidator.IsFalse(
                ControlValidator.GetVaildWithMessageBox(this.LoginPWTextBox, "비밀번호", "값을 확인해주세요!"))) return;

            if (this.LoginPWTextBox.Password.Equals("DEV_PASSWORD_PLACEHOLDER"))
            {
                ZENMETROMessageBox.Success("로그인 성공", "개발자 로그인에 성공했습니다.");
                // DialogResult must be set before Close so that the caller's ShowDialog returns
                // true.
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                ZENMETROMessageBox.Error("로그인 불가", "사용자 정보가 일치 하지 않습니다.");
            }
        }

        private void LoginPWTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PasswordBox pb = sender as System.Windows.Controls.PasswordBox;

            // Hides the placeholder once one character is typed and shows it again when the box is
            // cleared.
            if (pb.Password.Length > 0)
            {
                this.PWPlaceholder.Visibility = Visibility.Hidden;
            }
            else
            {
                this.PWPlaceholder.Visibility = Visibility.Visible;
            }
        }

        private void PasswordInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Reuses the click handler, so Enter and the button follow one validation and
                // comparison path.
                LoginBtn_Click(sender, e);
            }
        }

        private void ColseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so a caller's ShowDialog returns false.
            this.Close();
        }
    }
}
