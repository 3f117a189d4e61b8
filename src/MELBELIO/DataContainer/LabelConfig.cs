/*
 * Carries label and printer settings as eleven string properties. Every value, numeric-looking or
 * not, stays an unparsed string that defaults to null, so callers must convert and null-check.
 */
namespace MELBELIO.DataContainer
{
    public class LabelConfig
    {
        public string 인쇄프린터 { get; set; }
        public string 생산수량 { get; set; }
        public string 라벨수량 { get; set; }
        public string 프린터타입 { get; set; }
        public string 라벨인덱스 { get; set; }
        public string 좌측여백 { get; set; }
        public string 상단여백 { get; set; }
        public string ZPL여부 { get; set; }
        public string 라벨타입 { get; set; }
        public string 라벨명 { get; set; }
        public string 프린트타입 { get; set; }
    }
}
