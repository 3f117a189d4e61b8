/*
 * Two groups of WPF input helpers. ControlValidator checks whether a control is empty or has no
 * selection, shows an error message box if so, and returns the string "TRUE" or "FALSE"; IsTrue
 * and IsFalse test for exactly those strings. ValueValidator attaches event handlers that make a
 * TextBox accept only decimal or only integer text. Keystrokes and pastes are filtered before they
 * land, and the text is normalized when it changes and when focus leaves.
 */
using System.Windows.Controls;
using System.Windows;
using System.Text.RegularExpressions;
using System.Linq;
using cyvania.Controls;

namespace MELBELIO.Library.DataValidation
{
    public static class ControlValidator
    {
        /// <summary>
        /// Exact, case-sensitive comparison, so "true" returns false; a null receiver throws
        /// NullReferenceException because Equals is called on it.
        /// </summary>
        public static bool IsTrue(this string str)
        {
            if (str.Equals("TRUE"))
                return true;
            return false;
        }

        /// <summary>
        /// Not the negation of IsTrue: any string other than exactly "FALSE" returns false, so a
        /// value such as "false" fails both checks.
        /// </summary>
        public static bool IsFalse(this string str)
        {
            if (str.Equals("FALSE"))
                return true;
            return false;
        }

        /// <summary>
        /// On a null or empty password, shows the error box with title and message joined by one
        /// space, then returns "FALSE".
        /// </summary>
        public static string GetVaildWithMessageBox(this PasswordBox textBox, string title, string message = "값을 확인해주세요!")
        {
            if (string.IsNullOrEmpty(textBox.Password))
            {
                ZENMETROMessageBox.Error("데이터 오류", title + " " + message);
                return "FALSE";
            }
            return "TRUE";
        }

        public static string GetVaildWithMessageBox(this TextBox textBox, string title, string message = "값을 확인해주세요!")
        {
            if (string.IsNullOrEmpty(textBox.Text))
            {
                ZENMETROMessageBox.Error("데이터 오류", title + " " + message);
                return "FALSE";
            }
            return "TRUE";
        }

        public static string GetVaildWithMessageBox(this ComboBox comboBox, string title, string message = "값을 확인해주세요!")
        {
            // SelectedIndex is -1 when no item is selected, which includes an editable combo box
            // whose typed text matches no item.
            if (comboBox.SelectedIndex.Equals(-1))
            {
                ZENMETROMessageBox.Error("데이터 오류", title + " " + message);
                return "FALSE";
            }
            return "TRUE";
        }
    }

    public static class ValueValidator
    {
        /// <summary>
        /// FLOAT 형식만 입력되도록 텍스트 박스 조정
        /// </summary>
        /// <param name="textBox"></param>
        public static void RegisterValidOnlyNumber(TextBox textBox)
        {
            textBox.PreviewTextInput += (sender, e) =>
            {
                if (!IsNumericTextAllowed(e.Text, textBox.Text))
                {
                    e.Handled = true;
                }
            };

            // When the text starts with a dot, prepends a zero and moves the caret one place right
            // so it stays after the same character: ".5" with caret 2 becomes "0.5" with caret 3.
            // Setting Text raises TextChanged again, but the text now starts with "0", so the
            // handler stops there.
            textBox.TextChanged += (sender, e) =>
            {
                int length = textBox.Text.Length;
                if (length > 0)
                {
                    if (textBox.Text.StartsWith("."))
                    {
                        int pos = textBox.SelectionStart;
                        textBox.Text = "0" + textBox.Text;
                        textBox.SelectionStart = pos + 1;
                    }
                }
            };

            // Normalizes on leaving: "3." becomes "3.0", spaces are removed, and an empty box
            // becomes "0".
            textBox.LostFocus += (sender, e) =>
            {
                if (textBox.Text.EndsWith("."))
                {
                    textBox.Text += "0";
                }
                textBox.Text = textBox.Text.Replace(" ", "");
                if (textBox.Text.Equals(""))
                {
                    textBox.Text = "0";
                }
            };

            // Pastes go through the same check as typing; data with no string form, such as an
            // image, cancels the paste.
            DataObject.AddPastingHandler(textBox, (sender, e) => {
                if (e.DataObject.GetDataPresent(typeof(string)))
                {
                    string copyText = (string)e.DataObject.GetData(typeof(string));
                    if (!IsNumericTextAllowed(copyText, textBox.Text))
                    {
                        e.CancelCommand();
                    }
                }
                else
                {
                    e.CancelCommand();
                }
            });
        }

        /// <summary>
        /// INTEGER 형식만 입력되도록 텍스트 박스 조정
        /// </summary>
        /// <param name="textBox"></param>
        public static void RegisterValidOnlyInteger(TextBox textBox)
        {
            // Besides filtering the typed chunk, every keystroke strips spaces from the text
            // already in the box, whether or not the keystroke is accepted.
            textBox.PreviewTextInput += (sender, e) =>
            {
                if (!IsIntegerTextAllowed(e.Text))
                {
                    e.Handled = true;
                }
                textBox.Text = textBox.Text.Replace(" ", "");
            };

            textBox.LostFocus += (sender, e) =>
            {
                textBox.Text = textBox.Text.Replace(" ", "");
                if (textBox.Text.Equals(""))
                {
                    textBox.Text = "0";
                }
            };

            DataObject.AddPastingHandler(textBox, (sender, e) => {
                if (e.DataObject.GetDataPresent(typeof(string)))
                {
                    string copyText = (string)e.DataObject.GetData(typeof(string));
                    if (!IsIntegerTextAllowed(copyText))
                    {
                        e.CancelCommand();
                    }
                }
                else
                {
                    e.CancelCommand();
                }
            });
        }

        /// <summary>
        /// The pattern matches any run of characters other than digits and dots, so any match
        /// rejects the input. A dot is also refused when both the existing text and the input
        /// contain one. With existing text "1.2", input "5" passes, while "." and "-" fail.
        /// </summary>
        private static bool IsNumericTextAllowed(string input, string existingText)
        {
            Regex regex = new Regex("[^0-9.]+");
            bool hasDotInExisting = existingText.Contains('.');
            bool hasDotInInput = input.Contains('.');

            //정규식 성공 - 오류 아님, 마침표 둘 다 있을경우 오류
            return !regex.IsMatch(input) && !(hasDotInExisting && hasDotInInput);
        }

        /// <summary>
        /// Accepts only digits and minus signs, in any position and count; an empty string contains
        /// nothing to match and passes.
        /// </summary>
        public static bool IsIntegerTextAllowed(string text)
        {
            Regex regex = new Regex("[^0-9-]+");
            return !regex.IsMatch(text);
        }
    }
}
