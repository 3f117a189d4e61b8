/*
 * Converts and rounds product weights, builds label print data and drives label production, plus
 * small parsing, serial-port and network helpers. GetWeight converts a weight to grams and snaps
 * it to a step, using two setup values fetched once when the object is built. PreviewPrintData
 * splits the product weight into chunks and registers each unit through MakeGoodsProductAPI. It
 * then rebuilds label data through GetLabelData and prints copies, while a progress box can pause
 * or stop it. GetLabelData and GetLabelBoxData turn label-definition rows and a field dictionary
 * from GetPrintFeildValue into object arrays for PrintModule. The parsers return zero or a default
 * value when conversion fails.
 */
using MELBELIO.DataContainer;
using MELBELIO.RESTAPI;
using cyvania.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace MELBELIO.Scripts.Common
{
    class CommonFunc
    {

        /// <summary>
        /// Both setup values are requested through GetSetupStringAPI once per CommonFunc instance,
        /// when the instance is built. A setup change made later is seen only by instances created
        /// after it.
        /// </summary>
        private readonly string weightDecimalPlaces = MELBELIO.RESTAPI.GetSetupStringAPI.Request("중량표기자리수");
        private readonly string weightPrecisionMode = MELBELIO.RESTAPI.GetSetupStringAPI.Request("중량표기자리수처리방법");
        /// <summary>
        /// Parses Weight, converts it to grams, snaps it to the step chosen by weightDecimalPlaces
        /// using the rule in weightPrecisionMode, then converts it to ToUnit. Example: "1.2345" kg
        /// becomes 1234.5 g; with step 10 and rounding, 123.45 rounds to 123, giving 1230 g, and
        /// ToUnit "kg" returns "1.23".
        /// </summary>
        public string GetWeight(string Weight, string FromUnit = "g", string ToUnit = "g")
        {

            double retWeight = 0;
            try
            {

                double weight = double.Parse(Weight);

                // The kg branch multiplies through decimal to avoid the small binary error a
                // double multiply can add. The g branch floors to two decimals, so 12.349 becomes
                // 12.34. Any other FromUnit leaves the number as parsed.
                if (FromUnit.Equals("kg"))
                    weight = Convert.ToDouble(Convert.ToDecimal(weight) * 1000);
                else if (FromUnit.Equals("g"))
                    weight = Math.Floor((weight * 100)) / 100;


                double step = 0;

                string divideValue = "0";
                // The step is in grams. 1000 snaps to whole kilograms, 100 to tenths, 10 to
                // hundredths and 1 to thousandths of a kilogram. An unknown or missing setting
                // falls back to 10.
                switch (weightDecimalPlaces)
                {
                    case "소수점없음":
                        divideValue = "1000";
                        break;
                    case "소수점첫자리":
                        divideValue = "100";
                        break;
                    case "소수점두자리":
                        divideValue = "10";
                        break;
                    case "소수점세자리":
                        divideValue = "1";
                        break;
                    default:
                        divideValue = "10";
                        break;
                }

                // divideValue is always one of the literal strings above, so this parse cannot
                // fail.
                step = double.Parse(divideValue);


                // Ceiling, Truncate and Round give the three modes. The 반올림 case and the default
                // both use Math.Round, which sends halves to the even neighbour. With step 10,
                // 1235 g gives 123.5, rounded to 124, so 1240; but 1225 g gives 122.5, rounded to
                // 122, so 1220.
                switch (weightPrecisionMode)
                {
                    case "올림":
                        retWeight = (Math.Ceiling(weight / step)) * step;
                        break;
                    case "버림":
                        retWeight = Math.Truncate(weight / step) * step;
                        break;
                    case "반올림":
                        retWeight = (Math.Round(weight / step)) * step;
                        break;
                    default:
                        retWeight = (Math.Round(weight / step)) * step;
                        break;
                }



                // retWeight is in grams at this point. "kg" divides by 1000, and every other
                // ToUnit returns grams unchanged.
                if (ToUnit.Equals("kg"))
                    retWeight /= 1000;
                else if (ToUnit.Equals("g"))
                    retWeight *= 1;

            }
            catch
            {
                // A null or non-numeric Weight, or a null unit whose Equals call throws, ends
                // here, so callers get "0" instead of an exception.
                retWeight = 0;
            }

            // ToString uses the current culture, so the decimal separator follows the machine
            // settings.
            return retWeight.ToString();
        }

        /// <summary>
        /// Joins every run of digits in order and drops everything else: "A12-3B45" gives "12345".
        /// Input with no digits gives an empty string, and a null input makes Regex.Matches throw.
        /// </summary>
        public string ExtractNumbers(string input)
        {
            Regex regex = new Regex(@"\d+");
            MatchCollection matches = regex.Matches(input);

            string numbers = string.Empty;

            foreach (Match match in matches)
            {
                numbers += match.Value;
            }

            return numbers;
        }

        /// <summary>
        /// 부분 품명을 전체 품명으로 만들어준다.
        /// </summary>
        /// <param name="NM"></param>
        /// <param name="Origin"></param>
        /// <param name="Kind"></param>
        /// <param name="Frozen"></param>
        /// <param name="Grade"></param>
        /// <param name="GeneralNM"></param>
        /// <param name="Sex"></param>
        /// <param name="Brand"></param>
        /// <returns></returns>
        public string GetFullNM(string NM, string Origin, string Kind, string Frozen, string Grade, string GeneralNM, string Sex,string Brand)
        {
            // Brand is placed before GeneralNM, unlike in the parameter order. Null parts become
            // empty segments, so the result always has seven slashes.
            string retNM = NM + "/" + Origin + "/" + Kind + "/" + Frozen + "/" + Grade + "/" + Brand + "/" + GeneralNM + "/" + Sex;
            return retNM;
        }
 

        /// <summary>
        /// label config 를 불러와 LabelConfig 객체에 담는다
        /// </summary>
        /// <param name="printer">print info</param>
        /// <param name="prdCnt">생산수량</param>
        /// <param name="labelCnt">label setting Quantity</param>
        /// <param name="printType">printer type</param>
        /// <param name="LabelIdx">LabelIndex</param>
        /// <param name="PrinterLabel">print label name</param>
        /// <returns></returns>
        public LabelConfig GetLabelConfig(string printer,string printerType, string prdCnt, string labelCnt, string printType, string LabelIdx = "0", string PrinterLabel = "")
        {

            // Returns null when LabelIdx is empty or 선택없음, so callers must check the result before
            // using it. Otherwise the method copies its arguments into a new LabelConfig.
            LabelConfig retClass = new LabelConfig();

            if (string.IsNullOrEmpty(LabelIdx) || LabelIdx.Equals("선택없음"))
                return null;

            // Only the exact text "0" is raised to "1". Empty or non-numeric counts pass through
            // and become 0 in IntParse, which makes PreviewPrintData run no production units.
            if (prdCnt == "0")
                prdCnt = "1";

            // printerType is stored in 프린트타입 and printType in 프린터타입. PreviewPrintData reads 프린트타입
            // for the box-label check and 프린터타입 for the N and H count overrides.
            retClass.인쇄프린터 = printer;
            retClass.생산수량 = prdCnt;
            retClass.라벨인덱스 = LabelIdx;
            retClass.라벨수량 = labelCnt;
            retClass.프린터타입 = printType;
            retClass.라벨타입 = "ONE";
            retClass.라벨명 = PrinterLabel;
            retClass.프린트타입 = printerType;

            // Margins and the ZPL flag are fixed here. Configs from this method therefore take
            // PreviewPrintData's non-ZPL branch, and PreviewPrintPackData passes "N" to print for
            // them.
            string leftMagin = "0";
            string topMagin = "0";
            string zplYN = "N";


            retClass.상단여백 = topMagin;
            retClass.좌측여백 = leftMagin;
            retClass.ZPL여부 = zplYN;

            return retClass;
        }


        /// <summary>
        /// Label 정의서에 맞게 라벨 객체 데이터를 만드는 함수
        /// </summary>
        public List<object[]> GetLabelData(DataTable LabelDrc, string printMode, ProductContainer productContainer)
        {

            // Builds one object array per row of the label-definition table. Field values come
            // from a dictionary fetched once per call: 발행 uses the container's 생산라벨인덱스, and 선택재발행
            // uses its 재발행인덱스, both in 생산 mode.
            List<object[]> retList = new List<object[]>();
            Dictionary<string, string> DicFieldValue = new Dictionary<string, string>();


        

            // Any other printMode leaves the dictionary empty. Single-field rows then print empty
            // strings, and multi-field rows with a separator fall into the catch and print their
            // raw NM.
            switch (printMode)
            {
                case "발행":
                    DicFieldValue = GetPrintFeildValue(DicFieldValue, productContainer.생산라벨인덱스, "생산");
                    break;
                case "선택재발행":
                    DicFieldValue = GetPrintFeildValue(DicFieldValue, productContainer.재발행인덱스, "생산");
                    break;
            }

            foreach (DataRow labelRow in LabelDrc.Rows)
            {
                Object FieldValue = "";

                // Columns are read by name, so a table without any of them makes the indexer
                // throw. Only the positions are converted, through IntParse, so a blank or DBNull
                // position becomes 0.
                object hmllIdx = labelRow["hmllIdx"];
                object FiledType = labelRow["hmllFiledType"];
                object Xpos = IntParse(labelRow["hmllXpos"].ToString());
                object Ypos = IntParse(labelRow["hmllYpos"].ToString());
                 object BarWidth = labelRow["hmllBarWidth"];
                object BarHeight = labelRow["hmllBarHeight"];
                object hmllFont = labelRow["hmllFont"];
                object hmllFontSize = labelRow["hmllFontSize"];
                object hmllValue = labelRow["hmllValue"];
                object NM = labelRow["hmllValueNM"];
                object hmllSample = labelRow["hmllSample"];
                object BarType = labelRow["hmllBarType"];
                object hmllImagePath = labelRow["hmllImagePath"];
                object Angle = labelRow["hmllAngle"];
                // Every element is sent with LEFT alignment.
                object Align = "LEFT";
                object hmllBarTextUse = labelRow["hmllBarTextUse"];
                object hmllFontWeight = labelRow["hmllFontWeight"];
                object hmlColor = labelRow["hmlColor"];
                // Maps the converted hmllValue of a 데이터연동 row to the type name sent in slot 0. A
                // value outside 1 to 4 throws KeyNotFoundException out of this method, because
                // nothing here catches it.
                Dictionary<int, string> datMap = new Dictionary<int, string>{
                    {1,"데이터연동"},
                    {2,"복수데이터연동"},
                    {3,"바코드"},
                    {4,"QR코드"}
                };


                // dataField can change, but the branches below still test the original FiledType
                // text. A 데이터연동 row whose hmllValue maps to 복수데이터연동 is therefore labelled
                // multi-field and filled by a single lookup.
                string dataField = FiledType.ToString();
                if (FiledType.ToString() == "데이터연동")
                {
                    dataField = datMap[DataConverter.ToInt(hmllValue)];
                }
          


                    // 사용자정의 rows print their stored sample text as is.
                    if (FiledType.ToString().Equals(Constant.LabelField.사용자정의.ToString()))
                {
                    FieldValue = hmllSample.ToString();
                }
                else if (FiledType.ToString().Equals(Constant.LabelField.복수데이터연동.ToString()))
                {
                    // With no separator set, NM itself is printed with its spaces removed; nothing
                    // is looked up.
                    string hmllSplit = labelRow["hmllSplit"].ToString();
                    if (string.IsNullOrEmpty(hmllSplit))
                    {
                        FieldValue = NM.ToString().Replace(" ", "");
                    }
                    else
                    {
                        // The word 공백 in the separator column means one space. The same word
                        // inside NM is also turned into a space before splitting, so both sides
                        // agree.
                        if (hmllSplit.Equals("공백"))
                        {
                            hmllSplit = " ";
                        }

                        // 복수데이터 조합
                        try
                        {
                            // Convert.ToChar throws for a separator that is not exactly one
                            // character, and a name missing from the dictionary throws
                            // KeyNotFoundException. Both go to the catch below. Example: NM "X/Y"
                            // with separator "/" and values "a" and "b" gives "a / b", with the
                            // separator padded by spaces.
                            string[] SplitField = NM.ToString().Replace("공백", " ").Split(Convert.ToChar(hmllSplit));
                            foreach (string field in SplitField)
                            {

                                // While FieldValue is still empty, each field is taken as the
                                // first one, so empty leading values leave no dangling separator,
                                // but a leading 선택필요 is kept. Later fields are appended only if
                                // they are non-empty and not 선택필요.
                                if (FieldValue.Equals(""))
                                {
                                    FieldValue = DicFieldValue[field];
                                }
                                else
                                {
                                    if (!DicFieldValue[field].Equals("") && (!DicFieldValue[field].Equals("선택필요")))//'문자길이가 0보다 큰경우
                                    {
                                        FieldValue = FieldValue + " " + hmllSplit + " " + DicFieldValue[field];
                                    }
                                }

                            }

                            // The font size is converted only on this successful multi-field path.
                            // Every other row passes the raw column value.
                            hmllFontSize = DataConverter.ToInt(hmllFontSize);
                        }
                        catch (Exception ex)
                        {
                            // The exception is discarded and the raw NM object is printed instead.
                            FieldValue = NM;
                            ex.ToString();
                        }
                    }

                }
                else
                {
                    // Every other type, bar and QR codes included, looks NM up by key. A missing
                    // key prints an empty string instead of throwing.
                    if (DicFieldValue.ContainsKey(NM.ToString()))
                    {
                        FieldValue = DicFieldValue[NM.ToString()];
                    }
                    else
                    {
                        FieldValue = "";
                    }
                }

   

                // The slot order is what PrintModule.DataList receives. Slots 0 to 2 hold the
                // type, NM and value; 3 and 4 the position; 5 and 6 the bar size; 7 and 8 the font
                // and size; 9 the alignment; 10 the bar type. Slots 11 and 12 hold fixed 130 and
                // 180, then the image path, hmllIdx, angle, bar-text flag, font weight and colour.
                // PreviewPrintData scans slot 1 for 중량.
                object[] arrLabel = new object[] { dataField, NM, FieldValue, Xpos, Ypos, BarWidth, BarHeight, hmllFont, hmllFontSize,Align, BarType, 130, 180, hmllImagePath, hmllIdx, Angle, hmllBarTextUse, hmllFontWeight, hmlColor };
                retList.Add(arrLabel);
            }

            return retList;
        }

        /// <summary>
        /// Copies the map fetched for prbIdx and mode into DicFieldValue and returns that same
        /// instance. Add throws ArgumentException on a key that is already present, which the fresh
        /// dictionaries both label builders pass in cannot hold.
        /// </summary>
        private Dictionary<string, string> GetPrintFeildValue(Dictionary<string, string> DicFieldValue, string prbIdx, string mode)
        {
            Dictionary<string, string> tempDic;

            tempDic = GetLabelPrintDataAPI.Request(mode, prbIdx);

            foreach (KeyValuePair<string, string> kvp in tempDic)
            {
                DicFieldValue.Add(kvp.Key, kvp.Value); // 딕셔너리에 키와 밸류를 추가
            }

            return DicFieldValue;
        }

        /// <summary>
        /// Works like GetPrintFeildValue, but it always requests with an empty mode and the
        /// container's 재발행인덱스.
        /// </summary>
        private Dictionary<string, string> GetRePrintFeildValue(Dictionary<string, string> DicFieldValue, ProductContainer productContainer)
        {

            Dictionary<string, string> tempDic;

            tempDic = GetLabelPrintDataAPI.Request("",productContainer.재발행인덱스);

            foreach (KeyValuePair<string, string> kvp in tempDic)
            {

                DicFieldValue.Add(kvp.Key, kvp.Value); // 딕셔너리에 키와 밸류를 추가
            }

            return DicFieldValue;
        }

        /// <summary>
        /// print
        /// </summary>
        public void PreviewPrintData(bool isData, string printMode, LabelConfig labelConfig, ProductContainer productContainer, InputContainer inputContainer)
        {
            // For each weight chunk and each production unit, this optionally registers the
            // product, rebuilds the label data and prints the copies. Box-label configs return at
            // once, since PreviewPrintPackData handles them.
            if (labelConfig.프린트타입 == "박스라벨")
                return;

            // ProduceState is polled between steps, and only PAUSE and STOP change the flow. The
            // box is shown only when isData is true, but polling happens either way.
            ZENMETROProgressBox pb = new ZENMETROProgressBox() { ProduceState = ZENMETROProgressBox.EProduceState.IDLE };


            int prdCnt = this.IntParse(labelConfig.생산수량);
            int labelCnt = this.IntParse(labelConfig.라벨수량);
            // Type N forces one unit and one copy. Type H forces one unit but keeps the configured
            // copy count.
            if (labelConfig.프린터타입 == "N")
            {
                prdCnt = 1;
                labelCnt = 1;
            }
            else if(labelConfig.프린터타입=="H")
            {
                prdCnt = 1;      
            }


         
            pb.ProductProgressPB.Maximum = prdCnt;
            pb.ProgressLB.Content = "생산중(1/" + prdCnt + ")";
            if (isData)
            {
                pb.Show();
            }

            // Counts labels sent since the last throttle pause. It is local, so the count restarts
            // with each call.
            int printedLabelCounting = 0; // 프린트 명령이 내려간 라벨 카운터
            int print_pos_x = IntParse(labelConfig.좌측여백);
            int print_pos_y = IntParse(labelConfig.상단여백);

            PrintModule printModule = new PrintModule();

            // Non-ZPL configs pick receipt or label mode and get their margins set. A ZPL config
            // skips both settings.
            if (labelConfig.ZPL여부 != "Y")
            {
                if (labelConfig.라벨타입 == "RECEIPT")
                {
                    printModule.printMode = PrintModule.PrintMode.영수증;
                    printModule.OrderLIst = new List<object[][]>();
                }
                else
                {
                    printModule.printMode = PrintModule.PrintMode.라벨;
                }

                printModule.setFormMagin(print_pos_x, 0, print_pos_y, 0);
            }

    

            printModule.setPrinterName(labelConfig.인쇄프린터);


            // endIndex stays -1 until a DataList element named 중량 is found, and the search runs
            // only while it is -1. index is never reset, so a pass that finds nothing makes the
            // next pass continue counting from where it stopped.
            int index = 0;
            int endIndex = -1;

            // An empty weight counts as 0. Non-numeric text throws FormatException, which nothing
            // in this method catches.
            decimal totalWeight = Convert.ToDecimal(Convert.ToDouble(string.IsNullOrEmpty(productContainer.중량) ? "0" : productContainer.중량));
            // SeparateWeight caps each chunk. A zero, negative or unparsable setting becomes
            // 1000000, so weights below that stay in one chunk.
            decimal maxWeight = this.DecimalParse(System.Manager.Ins.setting.SeparateWeight);
            maxWeight = maxWeight > 0 ? maxWeight : 1000000;

            decimal[] splitArr;
            // Splits the total into full chunks plus the remainder. A total of 2500 with a cap of
            // 1000 gives chunks {1000, 1000, 500}, and 2000 gives {1000, 1000}. A total of 0 gives
            // an empty array, which is replaced below by a single 0 chunk so one pass still runs.
            int integerValue = (int)Math.Truncate(totalWeight / maxWeight);
            decimal remainderValue = totalWeight % maxWeight;

            if (remainderValue > 0)
            {
                splitArr = new decimal[integerValue + 1];
                splitArr[integerValue] = remainderValue;
            }
            else
            {
                splitArr = new decimal[integerValue];
            }

            for (int i = 0; i < integerValue; i++)
            {
                splitArr[i] = maxWeight;
            }

            splitArr = splitArr.Length < 1 ? new decimal[1] : splitArr;

            int registeredCount = 0;
            foreach (decimal chunkWeight in splitArr)
            {

                // Pumps Windows Forms messages until the state leaves PAUSE, so the progress box
                // can still take a resume or stop.
                while (pb.ProduceState.Equals(ZENMETROProgressBox.EProduceState.PAUSE))
                {
                    System.Windows.Forms.Application.DoEvents();
                }


                // A STOP here skips the remaining chunks. A STOP inside the unit loop breaks only
                // that loop, and this check then ends the chunk loop on the next pass.
                if (pb.ProduceState.Equals(ZENMETROProgressBox.EProduceState.STOP))
                {
                    break;
                }

                for (int prdOrder = 0; prdOrder < prdCnt; prdOrder++)
                {
                    // The bar takes the zero-based order, while the text shows the one-based
                    // count.
                    pb.ProductProgressPB.Value = prdOrder;
                    pb.ProgressLB.Content = "생산중(" + (prdOrder + 1) + "/" + prdCnt + ")";

                    while (pb.ProduceState.Equals(ZENMETROProgressBox.EProduceState.PAUSE))
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }

                    if (pb.ProduceState.Equals(ZENMETROProgressBox.EProduceState.STOP))
                        break;


                    if (isData)
                    {
                        // Every unit in a chunk registers the chunk weight. The container keeps
                        // the last chunk in 중량 after the call. When the weight was split,
                        // ORG_WEIGHT gets the chunk converted to grams.
                        productContainer.중량 = Convert.ToString(chunkWeight);

                        if (splitArr.Length > 1)
                            productContainer.ORG_WEIGHT = this.GetWeight(productContainer.중량, productContainer.중량단위, "g");

                        var tmp_weight = this.GetWeight(productContainer.중량, productContainer.중량단위, "g");

                        //페이지 객체 값을 가져옴
                        Dictionary<string, string> dicProductResult;
                        // Null, OVER-WEIGHT or any msg other than REGIST-COMPLETE cancels the box,
                        // shows an error and returns. Chunks and units handled before that stay
                        // registered and printed. A result without a msg key throws
                        // KeyNotFoundException.
                        dicProductResult = MakeGoodsProductAPI.Request(productContainer, inputContainer);
                        if (dicProductResult == null)
                        {
                            pb.Cancel();
                            pb.Hide();
                            ZENMETROMessageBox.Error("생산실패", "생산을 하지 못했습니다.");
                            return;
                        }


                        if (dicProductResult["msg"] == "OVER-WEIGHT")
                        {
                            pb.Cancel();
                            pb.Hide();
                            ZENMETROMessageBox.Error("생산실패", "현재 잔여중량을 초과하였습니다.");
                            return;
                        }
                        else
                        {
                            if (dicProductResult["msg"] != "REGIST-COMPLETE")
                            {
                                pb.Cancel();
                                pb.Hide();
                                ZENMETROMessageBox.Error("생산실패", "생산을 하지 못했습니다.");
                                return;
                            }
                        }

                        // The new idx must be stored before the label data is rebuilt, because
                        // GetLabelData in 발행 mode fetches this unit's values by 생산라벨인덱스.
                        productContainer.생산라벨인덱스 = dicProductResult["idx"];
                        registeredCount++;

                        System.Windows.Forms.Application.DoEvents();

                    }

                    // DataList is reassigned only when a printer name is set. A printer named 선택없음
                    // still rebuilds the data here, but printing is skipped below.
                    if (!string.IsNullOrEmpty(labelConfig.인쇄프린터))
                    { // 실제 인쇄하는 경우 데이터 재구성
                        var labelCmd = GetLabelListAPI.Request("", labelConfig.라벨인덱스, "", "");
                        //'정의서 필드데이터를 보고 라벨 객체 데이터를 가져옴
                        printModule.DataList = this.GetLabelData(labelCmd, printMode, productContainer);
                    }

                    if (endIndex.Equals(-1))
                    {
                        System.Windows.Forms.Application.DoEvents();
                        foreach (object[] objArray in printModule.DataList)
                        {
                            if (objArray[1].Equals("중량"))
                            {
                                endIndex = index;
                                break;
                            }
                            index++;
                        }
                    }

                    // Prints labelCnt copies of the same DataList. A labelCnt of 0 prints nothing
                    // for the unit, although the registration has already happened.
                    for (int prt_order = 0; prt_order < labelCnt; prt_order++)
                    {
                        System.Windows.Forms.Application.DoEvents();


                        if (labelConfig.인쇄프린터 != "선택없음")
                        {
                            printModule.print("N");
                          
                        }
                        printedLabelCounting++;


                        // After each ten labels counted in this call, the UI thread sleeps 100 ms.
                        // For example, 3 units of 4 copies count 12 labels, so it sleeps once, and
                        // the last 2 labels stay in the count.
                        if (printedLabelCounting.Equals(10))
                        {
                            System.Threading.Thread.Sleep(100);
                            printedLabelCounting = 0;
                        }
                    }
                    System.Windows.Forms.Application.DoEvents();
                }
                System.Windows.Forms.Application.DoEvents();
            }
            // This hides the box after normal completion or a STOP. The error paths hide it before
            // they return.
            pb.Hide();
        }

        /// <summary>
        /// Prints a box label for prbIdx, and only box-label configs go ahead. It sets the margins
        /// and printer, fetches the definition rows, and resolves them with 박스-mode values through
        /// GetLabelBoxData. It then calls print once with the config's ZPL flag, with no progress
        /// box or copy loop.
        /// </summary>
        public void PreviewPrintPackData(LabelConfig labelConfig, string prbIdx)
        { // 패킹전표 재발행

            if (labelConfig.프린트타입 != "박스라벨")
                return;

            PrintModule printModule = new PrintModule();
            printModule.printMode = PrintModule.PrintMode.라벨;

            int print_pos_x = IntParse(labelConfig.좌측여백);
            int print_pos_y = IntParse(labelConfig.상단여백);
            printModule.setFormMagin(print_pos_x, 0, print_pos_y, 0);
            printModule.setPrinterName(labelConfig.인쇄프린터);

            var labelCmd = GetLabelListAPI.Request("", labelConfig.라벨인덱스, "", "");

            //'박스 라벨 정보 가져옴.
            printModule.DataList = this.GetLabelBoxData(labelCmd, prbIdx);
            printModule.print(labelConfig.ZPL여부);
        }

        /// <summary>
        /// Matches the exact, case-sensitive Parity member names. Anything else, including null or
        /// "even", gives None.
        /// </summary>
        public System.IO.Ports.Parity GetParityByString(string parityVal)
        {

            switch (parityVal)
            {
                case "Even":
                    return System.IO.Ports.Parity.Even;
                case "Mark":
                    return System.IO.Ports.Parity.Mark;
                case "None":
                    return System.IO.Ports.Parity.None;
                case "Odd":
                    return System.IO.Ports.Parity.Odd;
                case "Space":
                    return System.IO.Ports.Parity.Space;
                default:
                    return System.IO.Ports.Parity.None;
            }
        }


        /// <summary>
        /// Accepts "NONE", "1", "1.5" and "2". Any other text, including null or "None", gives One.
        /// </summary>
        public System.IO.Ports.StopBits GetStopBitByString(string StopBitVal)
        {

            switch (StopBitVal)
            {
                case "NONE":
                    return System.IO.Ports.StopBits.None;
                case "1":
                    return System.IO.Ports.StopBits.One;
                case "1.5":
                    return System.IO.Ports.StopBits.OnePointFive;
                case "2":
                    return System.IO.Ports.StopBits.Two;
                default:
                    return System.IO.Ports.StopBits.One;
            }
        }

        /// <summary>
        /// Uses Convert.ToDecimal under the current culture. Null gives 0, and format or overflow
        /// errors are caught and also give 0, so a failed parse looks the same as a real 0.
        /// </summary>
        public decimal DecimalParse(string value)
        {
            decimal retValue;
            try
            {
                retValue = Convert.ToDecimal(value);
            }
            catch
            {
                retValue = 0;
            }
            return retValue;
        }

        /// <summary>
        /// Strings must be whole-number text: "12.5", "" or out-of-range values throw inside and
        /// give 0. Doubles and decimals round half to even, so 2.5 gives 2 and 3.5 gives 4. Other
        /// types, such as long, DBNull or null, give 0.
        /// </summary>
        public int IntParse(object value)
        {
            int retValue = 0;

            try
            {
                if (value is int intValue)
                {
                    retValue = intValue;
                }
                else if (value is string stringValue)
                {
                    retValue = Convert.ToInt32(stringValue);
                }
                else if (value is double doubleValue)
                {
                    retValue = Convert.ToInt32(doubleValue);
                }
                else if (value is decimal decimalValue)
                {
                    retValue = Convert.ToInt32(decimalValue);
                }
                else
                {
                    // 변환이 불가능한 경우 기본값 반환
                    retValue = 0;
                }
            }
            catch
            {
                retValue = 0;
            }

            return retValue;
        }

        public double DoubleParse(string value)
        {
            double retValue;
            try
            {
                retValue = Convert.ToDouble(value);
            }
            catch
            {
                retValue = 0;
            }
            return retValue;
        }
        /// <summary>
        /// A digits value outside 0 to 15 makes Math.Round throw, and the catch turns that into 0.
        /// Midpoints go to the even neighbour, so 0.125 with 2 digits gives 0.12.
        /// </summary>
        public double RoundParse(double value, int digits = 2)
        {
            double retValue;
            try
            {
                retValue = Math.Round(value, digits);
            }
            catch
            {
                retValue = 0;
            }
            return retValue;
        }

        /// <summary>
        /// Returns the address of the first interface reported Up, in enumeration order, as hex
        /// digits without separators, or null when none is up. If the query throws, the fallback
        /// runs it again and takes the first interface whatever its state; an exception there
        /// propagates.
        /// </summary>
        public string GetMacAddr()
        {
            string retMac = "";
            try
            {

                retMac = NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up).Select(nic => nic.GetPhysicalAddress().ToString()).FirstOrDefault();
            }
            catch
            {
                NetworkInterface[] nicArr = NetworkInterface.GetAllNetworkInterfaces();
                retMac = nicArr[0].GetPhysicalAddress().ToString();

            }

            return retMac;
        }

        /// <summary>
        /// Returns the last address in the DNS entry for the local host name. It may be IPv4 or
        /// IPv6, depending on how the resolver orders the list, and an empty list throws.
        /// </summary>
        public string GetIP()
        {
            string hostName = Dns.GetHostName();
            IPHostEntry host = Dns.GetHostEntry(hostName);
            IPAddress[] ipArr = host.AddressList;
            return ipArr[ipArr.Length - 1].ToString();

        }


        /// <summary>
        /// Compares only the row and column counts and the cell values by position; column names,
        /// types and row states are ignored. Cells use object.Equals, so boxed int 1 and long 1
        /// differ, while two DBNull cells are equal.
        /// </summary>
        public bool AreDataTablesEqual(DataTable dt1, DataTable dt2)
        {

            if (dt1 == null || dt2 == null)
            {
                // 둘 중 하나라도 null이면 둘 다 null이어야 같다고 판단
                return dt1 == dt2;
            }

            if (dt1.Rows.Count != dt2.Rows.Count || dt1.Columns.Count != dt2.Columns.Count)
            {
                // 행과 열의 갯수가 다르면 False 반환
                return false;
            }

            for (int r = 0; r < dt1.Rows.Count; r++)
            {
                for (int c = 0; c < dt1.Columns.Count; c++)
                {
                    if (!dt1.Rows[r][c].Equals(dt2.Rows[r][c]))
                    {
                        // 셀의 값이 다르면 False 반환
                        return false;
                    }
                }
            }

            return true;
        }





        /// <summary>
        /// Does the same work as GetLabelData, with identical row handling and array layout, but
        /// always fetches its field values in 박스 mode for prbIdx instead of choosing them by print
        /// mode.
        /// </summary>
        public List<object[]> GetLabelBoxData(DataTable LabelDrc, string prbIdx)
        {

            List<object[]> retList = new List<object[]>();

            Dictionary<string, string> DicFieldValue = new Dictionary<string, string>();


            // A fetched map that is empty leaves every single-field row blank, and multi-field
            // rows with a separator print their raw NM.
            DicFieldValue = GetPrintFeildValue(DicFieldValue, prbIdx, "박스");

            foreach (DataRow labelRow in LabelDrc.Rows)
            {
                Object FieldValue = "";

                object hmllIdx = labelRow["hmllIdx"];
                object FiledType = labelRow["hmllFiledType"];
                object Xpos = IntParse(labelRow["hmllXpos"].ToString());
                object Ypos = IntParse(labelRow["hmllYpos"].ToString());
                object BarWidth = labelRow["hmllBarWidth"];
                object BarHeight = labelRow["hmllBarHeight"];
                object hmllFont = labelRow["hmllFont"];
                object hmllFontSize = labelRow["hmllFontSize"];
                object hmllValue = labelRow["hmllValue"];
                object NM = labelRow["hmllValueNM"];
                object hmllSample = labelRow["hmllSample"];
                object BarType = labelRow["hmllBarType"];
                object hmllImagePath = labelRow["hmllImagePath"];
                object Angle = labelRow["hmllAngle"];
                object Align = "LEFT";
                object hmllBarTextUse = labelRow["hmllBarTextUse"];
                object hmllFontWeight = labelRow["hmllFontWeight"];
                object hmlColor = labelRow["hmlColor"];

                Dictionary<int, string> datMap = new Dictionary<int, string>{
                    {1,"데이터연동"},
                    {2,"복수데이터연동"},
                    {3,"바코드"},
                    {4,"QR코드"}
                };


                string dataField = FiledType.ToString();
                if (FiledType.ToString() == "데이터연동")
                {
                    // As in GetLabelData, a converted hmllValue outside 1 to 4 throws
                    // KeyNotFoundException out of this method.
                    dataField = datMap[DataConverter.ToInt(hmllValue)];
                }


                if (FiledType.ToString().Equals(Constant.LabelField.사용자정의.ToString()))
                {
                    FieldValue = hmllSample.ToString();
                }
                else if (FiledType.ToString().Equals(Constant.LabelField.복수데이터연동.ToString()))
                {
                    string hmllSplit = labelRow["hmllSplit"].ToString();
                    if (string.IsNullOrEmpty(hmllSplit))
                    {
                        FieldValue = NM.ToString().Replace(" ", "");
                    }
                    else
                    {
                        if (hmllSplit.Equals("공백"))
                        {
                            hmllSplit = " ";
                        }

                        // 복수데이터 조합
                        try
                        {
                            string[] SplitField = NM.ToString().Replace("공백", " ").Split(Convert.ToChar(hmllSplit));
                            foreach (string field in SplitField)
                            {

                                if (FieldValue.Equals(""))
                                {
                                    FieldValue = DicFieldValue[field];
                                }
                                else
                                {
                                    if (!DicFieldValue[field].Equals("") && (!DicFieldValue[field].Equals("선택필요")))//'문자길이가 0보다 큰경우
                                    {
                                        FieldValue = FieldValue + " " + hmllSplit + " " + DicFieldValue[field];
                                    }
                                }

                            }

                            hmllFontSize = DataConverter.ToInt(hmllFontSize);
                        }
                        catch (Exception ex)
                        {
                            FieldValue = NM;
                            ex.ToString();
                        }
                    }

                }
                else
                {
                    if (DicFieldValue.ContainsKey(NM.ToString()))
                    {
                        FieldValue = DicFieldValue[NM.ToString()];
                    }
                    else
                    {
                        FieldValue = "";
                    }
                }

                object[] arrLabel = new object[] { dataField, NM, FieldValue, Xpos, Ypos, BarWidth, BarHeight, hmllFont, hmllFontSize, Align, BarType, 130, 180, hmllImagePath, hmllIdx, Angle, hmllBarTextUse, hmllFontWeight, hmlColor };
                retList.Add(arrLabel);
            }

            return retList;
        }
    }
}
