/*
 * Shows one keypad slot and accepts drops of a Grid whose DraggableGridItem children carry values
 * in a DataLabel, told apart by their Tag. A drop on a slot that already holds goods (Id not 0) is
 * refused. Otherwise the goods id, this slot's category and its order number are sent through
 * SetGoodsLoactionAPI.Request, and the "msg" value of the response picks a success or error box.
 * After a response with "msg", OnUpdateItem is raised, and KeyPadGoods passes it on to its own
 * listeners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MELBELIO.Library.Control;
using MELBELIO.RESTAPI;
using cyvania.Controls;


namespace cyvania.ControlsSetting
{
    /// <summary>
    /// KeyPadGoodsItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class KeyPadGoodsItem : UserControl
    {
        public event Action<string, string> OnUpdateItem;

        /// <summary>
        /// 0 marks an empty slot.
        /// </summary>
        public int Id = 0;
        private readonly int CateId = 0;
        public KeyPadGoodsItem(int id, int order, string name, int cateId)
        {
            InitializeComponent();

            Id = id;
            OrderLabel.Content = order;
            NameLabel.Content = name;
            CateId = cateId;
        }

        private void Grid_PreviewDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Grid)))
            {
                string strCategory = "";
                string strGoodsID = "";

                if (e.Data.GetData(typeof(Grid)) is Grid draggedGrid)
                {
                    foreach (UIElement element in draggedGrid.Children)
                    {
                        if (element is DraggableGridItem draggableItem)
                        {
                            Label targetElement = draggableItem.FindName("DataLabel") as Label;

                            if (targetElement != null)
                            {
                                string strTag = draggableItem.Tag?.ToString();
                                string strContent = targetElement.Content?.ToString();


                                // Only the two tags matched here are read, and other children are
                                // skipped; if several children share a tag, the last one wins.
                                switch (strTag)
                                {
                                    case "품목분류": strCategory = strContent; break;
                                    case "인덱스": strGoodsID = strContent; break;
                                }
                            }
                        }
                    }

                    if (this.Id != 0)
                    {
                        ZENMETROMessageBox.Error("저장 실패", "중복된 자리입니다.");
                        return;
                    }

                    // 상품 카테고리 기반으로, 상품 정보 GET
                    //--------------------------------------
                    Console.Write("     >");
                    Console.Write("location:" + OrderLabel.Content?.ToString());
                    Console.Write(", goodsId:" + strGoodsID);
                    Console.Write(", Cate:" + CateId);
                    Console.WriteLine(", Now:" + Id.ToString());
                    // The location sent is the order number KeyPadGoods computed for this cell.
                    var responseDict = SetGoodsLoactionAPI.Request(
                        CateId.ToString()
                        , strGoodsID
                        , OrderLabel.Content.ToString());
                    // A response without "msg" ends the drop without raising OnUpdateItem.
                    if (!responseDict.ContainsKey("msg"))
                    {
                        ZENMETROMessageBox.Error("저장 실패", "잠시후 다시 시도해주세요.");
                        return;
                    }

                    // SUC and DUP get their own messages; any other value gets the generic retry
                    // message.
                    switch (responseDict["msg"])
                    {
                        case "SUC":
                            ZENMETROMessageBox.Success("저장 성공", "키패드 저장에 성공했습니다");
                            break;
                        case "DUP":
                            ZENMETROMessageBox.Error("저장 실패", "중복된 항목입니다.");
                            break;
                        default:
                            ZENMETROMessageBox.Error("저장 실패", "잠시후 다시 시도해주세요.");
                            break;
                    }

                    // Call OnUpdateItem
                    OnUpdateItem("", "");

                }
            }
        }
    }
}
