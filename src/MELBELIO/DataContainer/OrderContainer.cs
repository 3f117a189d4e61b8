/*
 * Pairs two settable string values for an order; both start null.
 */
namespace MELBELIO.DataContainer
{
    public class OrderContainer
    {
        public string 생산지시번호 { get; set; }
        public string 생산지시인덱스 { get; set; }
    }
}
