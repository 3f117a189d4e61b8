/*
 * Groups the application's enumerations and the string keys of its printer settings in one class.
 * Enum members have no explicit values, so each takes its position counted from zero. Inserting or
 * reordering a member shifts the numbers of all members after it. The setting keys use nameof, so
 * each string equals its own field name.
 */
namespace MELBELIO
{
    public class Constant
    {
        /// <summary>
        /// Success is 0, Warning is 1 and Error is 2.
        /// </summary>
        public enum LogState
        {
            Success,
            Warning,
            Error
        }

        /// <summary>
        /// The four members are numbered 0 to 3 in declared order, so 초기화 is 3.
        /// </summary>
        public enum Pagemode
        {
            이전,
            현재,
            다음,
            초기화
        }

        /// <summary>
        /// MEAT_LOCAL is 0 through MEAT_BOX at 4; ToString gives the member name exactly as
        /// written.
        /// </summary>
        public enum LabelItems
        {
            MEAT_LOCAL,
            MEAT_GLOBAL,
            MEAT_FOOT,
            MEAT_HEAD,
            MEAT_BOX
        }

        public enum LabelItemState
        {
            재고,
            판매
        }

        /// <summary>
        /// Members convert to strings by their Korean names: PayType.현금.ToString() gives "현금",
        /// while casting it to int gives 1.
        /// </summary>
        public enum PayType
        {
            카드,
            현금,
            외상
        }

        /// <summary>
        /// The space before the comma after 주문 has no effect; 주문 is 3 and 취소 is 4.
        /// </summary>
        public enum OrderState
        {
            결제,
            보류,
            외상,
            주문 ,
            취소
        }

        /// <summary>
        /// Numbered runs such as 상품명1 to 상품명10 or 박스정보1 to 박스정보3 are separate members. The
        /// unsuffixed name comes first, so 상품명 is 26 and 상품명1 is 27. 사용자정의항목 and 사용자정의 are distinct
        /// members.
        /// </summary>
        public enum LabelField
        {
            사용자정의항목
            , 이력번호
            , 이력번호바코드
            , 원산지
            , 등급
            , 성별
            , 도축장
            , 도축일
            , 도체번호
            , 생산번호
            , 보관방법
            , 투입일
            , 유형
            , 함량
            , 보관
            , 제조일자
            , 유통일자
            , 유통기한
            , 단가
            , 판매가
            , 품질인증번호
            , 품목보고번호
            , 총중량
            , 총수량
            , 박스바코드
            , 박스생산일
            , 상품명
            , 상품명1
            , 상품명2
            , 상품명3
            , 상품명4
            , 상품명5
            , 상품명6
            , 상품명7
            , 상품명8
            , 상품명9
            , 상품명10
            , 중량
            , 중량1
            , 중량2
            , 중량3
            , 중량4
            , 중량5
            , 중량6
            , 중량7
            , 중량8
            , 중량9
            , 중량10
            , 상품바코드
            , 상품바코드1
            , 상품바코드2
            , 상품바코드3
            , 상품바코드4
            , 상품바코드5
            , 상품바코드6
            , 상품바코드7
            , 상품바코드8
            , 상품바코드9
            , 상품바코드10
            , 외부바코드1
            , 외부바코드2
            , 외부바코드3
            , 외부바코드4
            , 외부바코드5
            , QR코드
            , LOT코드
            , 영문명
            , 이마트TC
            , 이마트DC
            , 이마트PC
            , 이마트박스
            , 저울나라코드
            , 영업업체명
            , 부위명
            , 사용자정의
            , 복수데이터연동
            , 제조원
            , 허가번호
            , 수량
            , 제품명
            , 축종
            , 가공장
            , LOT번호
            , 요일
            , 주의사항
            , 생산지시등급
            , 혼합등급
            , 원산지혼합등급
            , 가공유형
            , 라벨표기명
            , 머릿말
            , 포장재질
            , 판매원
            , 판매원전화번호
            , 판매원주소
            , 브랜드
            , 투입산출일
            , 투입산출종류
            , 중량단위
            , 알레르기
            , 용도
            , 원재료및함량
            , 포장유형
            , 작업단위
            , 원료육제조일자
            , 동결처리일
            , 동결처리전유통기한
            , 동결처리자
            , 박스제품명
            , 박스중량
            , 이미지
            , 대분할이미지
            , 박스정보1
            , 박스정보2
            , 박스정보3
            , 박스생산일1
            , 박스생산일2
            , 박스생산일3
            , 박스등급부위1
            , 박스등급부위2
            , 박스등급부위3
            , 박스이력번호1
            , 박스이력번호2
            , 박스이력번호3
            , 박스상품바코드1
            , 박스상품바코드2
            , 박스상품바코드3
        }

        /// <summary>
        /// 기본값 is 0, so default(ReceiptField) yields 기본값.
        /// </summary>
        public enum ReceiptField
        {
            기본값,
            상호명,
            사업자번호,
            주소,
            연락처,
            발행일,
            주문내역,
            영수증용도
        }

        public enum ReceiptForm
        {
            소득공제용,
            지출증빙용
        }

        public enum Ordering
        {
            올림,
            내림
        }

        /// <summary>
        /// FALLBACK sits at 2, between 신용취소 and 현금승인.
        /// </summary>
        public enum NcCreditType
        {
            신용승인,
            신용취소,
            FALLBACK,
            현금승인,
            현금취소,
            은련승인,
            은련취소
        }

        /// <summary>
        /// 정육 is 0, 식당 is 1 and 기타 is 2.
        /// </summary>
        public enum SellType
        {
            정육,
            식당,
            기타
        }
        #region Setting
        /// <summary>
        /// nameof fixes each value to its identifier at compile time: PR_ZPLWidth holds
        /// "PR_ZPLWidth", and renaming a field renames its key string too.
        /// </summary>
        public static string PR_LABEL_TYPE = nameof(PR_LABEL_TYPE);
        public static string PR_ZPLUSE = nameof(PR_ZPLUSE);
        public static string PR_ZPLWidth = nameof(PR_ZPLWidth);
        public static string PR_ZPLHeight = nameof(PR_ZPLHeight);
        public static string PR_ZPLLeft = nameof(PR_ZPLLeft);
        public static string PR_ZPLTop = nameof(PR_ZPLTop);
        public static string PR_ZPLDark = nameof(PR_ZPLDark);
        public static string PR_ZPLAngle = nameof(PR_ZPLAngle);
        public static string PR_ZPLRate = nameof(PR_ZPLRate);
        public static string PR_ZPLMediaType = nameof(PR_ZPLMediaType);
        public static string PR_ZPLTearPosition = nameof(PR_ZPLTearPosition);
        public static string PR_ZPLMaxLabel = nameof(PR_ZPLMaxLabel);
        public static string PR_ZPLPrintMode = nameof(PR_ZPLPrintMode);
        public static string PR_ZPLMediaTracking = nameof(PR_ZPLMediaTracking);
        public static string PR_ZPLSensorSelect = nameof(PR_ZPLSensorSelect);
        public static string PR_ZPLSensorPrinter = nameof(PR_ZPLSensorPrinter);
        public static string PR_ZPLBarcodeNM = nameof(PR_ZPLBarcodeNM);

        #endregion
    }
}
