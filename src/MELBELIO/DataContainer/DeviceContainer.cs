/*
 * Three process-wide static strings, null until set; the last value written is what every reader
 * sees.
 */
namespace MELBELIO.DataContainer
{
    public static class DeviceContainer
    {
        /// <summary>
        /// 장비 인덱스
        /// </summary>
        public static string 장비인덱스
        {
            get;set;
        }
        public static string 장비명
        {
            get; set;
        }
        public static string Mac주소
        {
            get; set;
        }
    }
}
