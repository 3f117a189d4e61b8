/*
 * Holds two string constants for true and false flag values.
 */
using System.Windows.Controls;

namespace MELBELIO.Library.DataValidation
{
    public static class ControlValidatorRule
    {
        #region Constants

        public const string FALSE = "FALSE";
        public const string TRUE = "TRUE";

        #endregion
    }

}
