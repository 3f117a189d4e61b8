/*
 * Plain data holder with seven settable string properties; nothing parses, checks or defaults
 * them, so each starts as null.
 */
namespace MELBELIO.DataContainer
{
    public class InputContainer
    {
        public string 투입인덱스 { get; set; }
        public string 투입부모인덱스 { get; set; }
        public string 축종 { get; set; }
        public string 등급 { get; set; }
        public string 성별 { get; set; }
        public string 원산지 {  get; set; }
        public string 부위명 { get; set; }
    }
}
