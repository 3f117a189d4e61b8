using System.Windows.Controls;

namespace cyvania.Controls
{
    /// <summary>
    /// Cell styling applied when condition accepts the bound value.
    /// </summary>
    public struct ColumnStyle
    {
        /// <summary>
        /// 조건 검사 값
        /// </summary>
        public string value;

        /// <summary>
        /// 조건 만족 시 배경색
        /// </summary>
        public System.Windows.Media.Brush background;

        /// <summary>
        /// 조건 만족 시 전경색
        /// </summary>
        public System.Windows.Media.Brush foreground;

        /// <summary>
        /// 데이터 바인딩을 위한 멤버
        /// </summary>
        public System.Windows.Data.Binding binding;

        /// <summary>
        /// 조건 판단 함수
        /// </summary>
        public Condition condition;
    }

    /// <summary>
    /// Decides whether a cell's value gets the style.
    /// </summary>
    public delegate bool Condition(object value);
}
