/*
 * Carries product and label data as public string properties only. Several values come in numbered
 * sets, such as the three printer-type properties and the three label-index properties, where the
 * first label index has no suffix. No property converts, validates or sets a default, so each
 * starts as null, and callers read weights, dates and amounts as strings.
 */
namespace MELBELIO.DataContainer
{
    public class ProductContainer
    {
        public string 생산라벨인덱스 { get; set; }
        public string 프린터타입1 { get; set; }
        public string 프린터타입2 { get; set; }
        public string 프린터타입3 { get; set; }
        public string 보관상태 { get; set; }
        public string 중량 { get; set; }
        public string 판매중량 { get; set; }
        public string 중량단위 { get; set; }
        public string 생산일 { get; set; }
        public string 유통기한 { get; set; }
        public string 단가 { get; set; }
        public string 판매가 { get; set; }
        public string 라벨인덱스 { get; set; }
        public string 라벨인덱스2 { get; set; }
        public string 라벨인덱스3 { get; set; }
        public string 용도 { get; set; }
        public string 스펙 { get; set; }
        public string 품목인덱스 { get; set; }
        public string 원료육유통기한 { get; set; }
        public string ORG_WEIGHT { get; set; }
        public string WEIGHT_TYPE { get; set; }
        public string GoodsType { get; set; }
        public string 재발행인덱스 {  get; set; }
    }
}
