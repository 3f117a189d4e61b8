/*
 * Plain data holder whose members are all auto-implemented string properties with public get and
 * set. It has no logic, validation or defaults, so each property stays null until something
 * assigns it. Values that look like weights, dates, phone numbers or barcodes are kept as raw
 * strings. Any parsing, formatting or checking therefore happens in the code that fills or reads
 * an instance.
 */
namespace MELBELIO.DataContainer
{
    /// <summary>
    /// An ordinary mutable reference type, so every holder of the same instance sees each change
    /// made through any reference, and nothing guards concurrent writes.
    /// </summary>
    public class BoxContainer
    {
        public string 상품명
        {
            get; set;
        }
        public string 라벨표기명
        {
            get; set;
        }
        public string 라벨인덱스
        {
            get; set;
        }
        public string 원산지
        {
            get; set;
        }
        public string 보관방법
        {
            get; set;
        }
        public string 유통기한
        {
            get; set;
        }
        public string 중량
        {
            get; set;
        }
        public string 도축장
        {
            get; set;
        }
        public string 부위명
        {
            get; set;
        }
        public string 등급
        {
            get; set;
        }
        public string 원산지혼합등급
        {
            get; set;
        }
        public string QR코드
        {
            get; set;
        }
        public string 품목보고번호
        {
            get; set;
        }
        public string 이력번호
        {
            get; set;
        }
        public string 이력번호바코드
        {
            get; set;
        }
        public string 제조일자
        {
            get; set;
        }
        public string 유통일자
        {
            get; set;
        }
        public string 판매원
        {
            get; set;
        }
        public string 판매원전화번호
        {
            get; set;
        }
        public string 판매원주소
        {
            get; set;
        }
        public string 브랜드
        {
            get; set;
        }
        public string 도축일
        {
            get; set;
        }
        public string 도축장명
        {
            get; set;
        }
        public string 생산일
        {
            get; set;
        }
        public string 원료육브랜드
        {
            get; set;
        }
        public string 축종
        {
            get; set;
        }
        public string 도체번호
        {
            get; set;
        }
        public string 성별
        {
            get; set;
        }
        public string 함량
        {
            get; set;
        }
        public string 용도
        {
            get; set;
        }
        public string 작업단위 {
            get; set;
        }
        public string 가공유형
        {
            get; set;
        }
        public string 포장재질
        {
            get; set;
        }
        /// <summary>
        /// Properties from here on share the 박스 prefix; the two without a numeric suffix hold one
        /// value each, while the remaining ones come in numbered sets.
        /// </summary>
        public string 박스제품명
        {
            get; set;
        }
        public string 박스중량
        {
            get; set;
        }
        /// <summary>
        /// Each numbered kind of value exists with suffixes 1, 2 and 3, giving three fixed slots.
        /// Nothing links the properties of one slot, so a caller filling slot 2 must set every
        /// 2-suffixed property itself, and any slot left unfilled keeps nulls.
        /// </summary>
        public string 박스상품명1
        {
            get; set;
        }
        public string 박스상품명2
        {
            get; set;
        }
        public string 박스상품명3
        {
            get; set;
        }
        public string 박스중량1
        {
            get; set;
        }
        public string 박스중량2
        {
            get; set;
        }
        public string 박스중량3
        {
            get; set;
        }
        public string 박스생산일1
        {
            get; set;
        }
        public string 박스생산일2
        {
            get; set;
        }
        public string 박스생산일3
        {
            get; set;
        }
        public string 박스이력번호1
        {
            get; set;
        }
        public string 박스이력번호2
        {
            get; set;
        }
        public string 박스이력번호3
        {
            get; set;
        }
        public string 박스등급1
        {
            get; set;
        }
        public string 박스등급2
        {
            get; set;
        }
        public string 박스등급3
        {
            get; set;
        }
        public string 박스부위1
        {
            get; set;
        }
        public string 박스부위2
        {
            get; set;
        }
        public string 박스부위3
        {
            get; set;
        }
        public string 박스상품바코드1
        {
            get; set;
        }
        public string 박스상품바코드2
        {
            get; set;
        }
        public string 박스상품바코드3
        {
            get; set;
        }
    }
}
