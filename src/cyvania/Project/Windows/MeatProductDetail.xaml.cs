/*
 * Window that lists produced meat items from a search API and lets the user reprint labels for, or
 * delete, the selected rows. The grid reloads through one method once after the window loads and
 * whenever the date mode, either date or the search text (on Enter) changes. Reprinting fills the
 * shared product container with each row's index and kind, then prints through every usable
 * printer and label slot out of three. Deletion calls the delete API row by row behind a progress
 * box that can pause or stop it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELBELIO;
using MELBELIO.DataContainer;
using MELBELIO.Scripts.Common;
using MELBELIO.RESTAPI;
using System.Threading.Tasks;
using cyvania.Controls;
using Application = System.Windows.Application;

namespace cyvania.Project.Windows
{
	public partial class MeatProductDetail : Window
	{
		public DataRow returnData = null;
		private readonly CommonFunc commonFunc = new CommonFunc();
		/// <summary>
		/// Replaced by the constructor argument, so reprinting writes each row's index into the
		/// caller's container.
		/// </summary>
		private readonly ProductContainer productContainer = new ProductContainer();
		private readonly InputContainer inputContainer = new InputContainer();
		/// <summary>
		/// Printer names for the three label slots, set only after the first grid load inside
		/// Loaded has run.
		/// </summary>
		private string Print1;
		private string Print2;
		private string Print3;
		
		public MeatProductDetail(ProductContainer productContainer, string print1, string print2, string print3)
		{
			InitializeComponent();
			this.productContainer = productContainer;
			
			Manager.Ins.cslog.EventsLog(MainForm, GetType().Name);
			
			Loaded += async (sender, e) =>
			{
				// The 100 ms delay yields so the loading overlay can render before the blocking
				// grid setup and request run on the UI thread.
				PageLoadingModal.Visibility = Visibility.Visible;
				await Task.Delay(100);

				SearchDateType.ToggleState = Controls.ZENMETROToggleButton.EState.First;

				SetupGrid();
				UpdateProductDetailGrid();

				Print1 = print1;
				Print2 = print2;
				Print3 = print3;
				
				PageLoadingModal.Visibility = Visibility.Hidden;
			};
		}
		
		#region ▶ UI Event

		private void SetupGrid()
		{
			// Zero-width column keeps prbIdx in every row, which reprint and delete read as the
			// item key.
			ProductDetailGrid.AddColumn("인덱스", "prbIdx", new DataGridLength(0, DataGridLengthUnitType.Star), false, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("상태", "sgsStateNM", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("생산일", "sgsProduceDT", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("품목명", "prbFullNM", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Left);
			ProductDetailGrid.AddColumn("원산지", "sgsOriginNM", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("이력번호", "prbCattleNO", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("축종", "sgsKindNM", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("등급", "sgsGradeNM", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("중량", "prbWeightK", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("판매중량", "prbOrgWeightK", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("원료육부위", "prbGeneralNM", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("보관", "sgsFrozenNM", new DataGridLength(5, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
			ProductDetailGrid.AddColumn("박스", "prbBoxIdx", new DataGridLength(10, DataGridLengthUnitType.Star), true, HorizontalAlignment.Center);
		}
		
		/// <summary>
		/// Runs the API request synchronously on the caller's thread; when that is the UI thread,
		/// Dispatcher.Invoke runs both overlay delegates directly.
		/// </summary>
		private void UpdateProductDetailGrid()
		{
			Dispatcher.Invoke(delegate
			{
				PageLoadingModal.Visibility = Visibility.Visible;
			});
			
			string startDate = ProductFromDateInput.GetDateBy_yyyy_MM_dd();
			string endDate = ProductToDateInput.GetDateBy_yyyy_MM_dd();

			string searchDateType = SearchDateType.GetValue().ToString();

			// In the '날짜미적용' mode both dates are sent empty, whatever the pickers show.
			if(searchDateType == "날짜미적용")
			{
				startDate = "";
				endDate = "";
			}
			
			// A null response becomes an empty table, so the count shows 0 instead of failing; N0
			// adds group separators, e.g. 1234 rows show as 1,234 under an English culture.
			DataTable table = GetProductListAPI.Request(startDate, endDate, TotalSerachTextBox.Text, "") ?? new DataTable();
			ProductDetailGrid.ItemSource = table?.DefaultView;
			TotalEALabel.Content = table?.Rows.Count.ToString("N0");
			
			Dispatcher.Invoke(delegate
			{
				PageLoadingModal.Visibility = Visibility.Hidden;
			});
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void SearchDateType_OnChangeState(object sender, EventArgs e)
		{
			// Only the two known mode values change the pickers' enabled state; any value still
			// reloads the grid.
			string searchDateType = SearchDateType.GetValue().ToString();

			if(searchDateType == "날짜미적용")
			{
				ProductFromDateInput.SetIsEnabled(false);
				ProductToDateInput.SetIsEnabled(false);
			}
			else if(searchDateType == "날짜적용")
			{
				ProductFromDateInput.SetIsEnabled(true);
				ProductToDateInput.SetIsEnabled(true);
			}

			UpdateProductDetailGrid();
		}

		private void ProductFromDateInput_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			// A from-date later than the to-date moves the to-date up to match; the reload then
			// comes from the to-date's own change event.
			if(ProductFromDateInput.GetSelectedDate() > ProductToDateInput.GetSelectedDate())
			{
				ProductToDateInput.SelectDate(ProductFromDateInput.GetSelectedDate(), true);
			}
			else
			{
				UpdateProductDetailGrid();
			}
			
		}
		
		private void ProductToDateInput_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateProductDetailGrid();
		}

		private void SearchTextBox_TextChanged(object sender, KeyEventArgs e)
		{
			// Handles key presses, and only Return starts a search, so typing alone does not query
			// the API.
			if(e.Key != Key.Return)
			{
				return;
			}
			
			UpdateProductDetailGrid();
		}

		private void PrevProductGridPage_Click(object sender, RoutedEventArgs e)
		{
			ProductDetailGrid.PrevPage();
		}

		private void NextProductGridPage_Click(object sender, RoutedEventArgs e)
		{
			ProductDetailGrid.NextPage();
		}

		private void LabelPrintButton_Click(object sender, RoutedEventArgs e)
		{
			ZENMETROProgressBox progress = null;
			// Any exception stops the remaining rows and shows one error message; rows already
			// sent to print are not undone.
			try
			{

				if(ProductDetailGrid.dataGrid.SelectedItems.Count == 0)
				{
					ZENMETROMessageBox.Info("재발행 정보", "재발행할 데이터를 선택해주세요.");
					return;
				}

				int printcnt = 0;
				int total = ProductDetailGrid.dataGrid.SelectedItems.Count;
				int intCnt = 1;

				progress = new ZENMETROProgressBox
				{
					ProduceState = ZENMETROProgressBox.EProduceState.IDLE
				};
				progress.ProductProgressPB.Maximum = total;
				progress.ProductProgressPB.Value = 0;
				progress.ProgressLB.Content = "발행중(1/" + total + ")";
				progress.Show();


				// A copy of the selection is walked, since DoEvents below lets a click on the grid
				// change the live list.
				foreach(var dr in new ArrayList(ProductDetailGrid.dataGrid.SelectedItems))
				{
					progress.ProgressLB.Content = $"발행중({intCnt}/{total})";
					DataRowView row = (DataRowView)dr;

					// The same container is overwritten for each row, so each print call sees only
					// the current row's index and kind.
					productContainer.재발행인덱스 = row["prbIdx"].ToString();
					productContainer.GoodsType = row["dagKindNM"].ToString();
					
					// The three arrays line up by slot: index i pairs printer i+1 with its label
					// type and label index.
					string[] PrintList = new string[]{Print1,Print2,Print3};
					string[] LabelTypeList = new string[]{productContainer.프린터타입1, productContainer.프린터타입2, productContainer.프린터타입3};
					string[] LabelIdxList = new string[]{productContainer.라벨인덱스, productContainer.라벨인덱스2, productContainer.라벨인덱스3};
						
					List<LabelConfig> LabelConfigList = new List<LabelConfig>();
					// A slot is skipped when its type or label index is empty, when it is the 박스라벨
					// type, or when no config comes back; e.g. slots typed A, empty and 박스라벨 leave
					// only slot 1.
					for(int i = 0; i < 3; i++)
					{
						if(LabelTypeList[i] == "")
						{
							continue;
						}

						if(LabelIdxList[i] == "")
						{
							continue;
						}
						
						if(LabelTypeList[i] == "박스라벨")
						{
							continue;
						}
						
						LabelConfig labelConfig = commonFunc.GetLabelConfig(PrintList[i], LabelTypeList[i], "1", "1", "Y", LabelIdxList[i],"");

						if(labelConfig == null)
						{
							continue;
						}
						
						LabelConfigList.Add(labelConfig);
					}

					// This check runs inside the row loop, so with nothing configured it stops at
					// the first row, closing the progress box.
					if(LabelConfigList.Count <= 0)
					{
						progress.Hide();
						ZENMETROMessageBox.Info("발행 실패", "프린터 정보와 라벨정보를 설정해주세요.");
						return;
					}

					foreach(var labelConfig in LabelConfigList)
					{
						commonFunc.PreviewPrintData(false, "선택재발행", labelConfig, productContainer, inputContainer);
					}
					
					// Pumps pending window messages so the progress box repaints between rows.
					System.Windows.Forms.Application.DoEvents();
					// printcnt starts at 0 and intCnt at 1, so after row n the bar shows n while
					// the next label text reads n+1.
					progress.ProductProgressPB.Value = printcnt + 1;
					printcnt++;
					intCnt++;
				}
				progress.Hide();

			}
			catch(Exception)
			{
				progress?.Hide();
				ZENMETROMessageBox.Error("재발행 실패", "재발행중 문제가 발생했습니다");
			}


		}

		private void LabelDeleteButton_Click(object sender, RoutedEventArgs e)
		{
			// cnt is taken once and fixes the bar's maximum and the total in each count label.
			int cnt = ProductDetailGrid.dataGrid.SelectedItems.Count;
			// Holds a copy of the grid's selection, since DoEvents in the loop below lets a click on
			// the grid change the live list.
			IList selectedRows = new ArrayList(ProductDetailGrid.dataGrid.SelectedItems);

			if(cnt <= 0)
			{
				ZENMETROMessageBox.Info("정보", "삭제 하실 생산내역을 선택 바랍니다.");

				return;
			}

			// 삭제하시겠습니까?
			if(!ZENMETROMessageBox.Confirm("데이터 삭제", "선택하신 생산내역을 삭제 하시겠습니까?"))
			{
				return;
			}

			ZENMETROProgressBox progress = new ZENMETROProgressBox();
			progress.ProgressLB.Content = "생산 데이터 삭제 중입니다.";
			progress.ProductProgressPB.Maximum = cnt;
			progress.ProductProgressPB.Value = 0;
			progress.Show();

			// Pause and stop are read from this state before every row, so it starts the loop as
			// IDLE.
			progress.ProduceState = ZENMETROProgressBox.EProduceState.IDLE;
			int intCnt = 0;
			int sucCnt = 0;
			int errCnt = 0;

			foreach(var dr in selectedRows)
			{
				// While paused, this loop keeps pumping messages so the box's controls can change
				// the state; stop then breaks before the next row is sent, leaving earlier
				// deletions in place.
				while(progress.ProduceState.Equals(ZENMETROProgressBox.EProduceState.PAUSE))
				{
					System.Windows.Forms.Application.DoEvents();
				}

				if(progress.ProduceState.Equals(ZENMETROProgressBox.EProduceState.STOP))
				{
					break;
				}

				DataRowView row = (DataRowView)dr;
				string prbIdx = row["prbIdx"].ToString();
				Dictionary<string, string> result = DeleteProductListAPI.Request(prbIdx);
				// A null response counts as one error; otherwise the server's own success and
				// error counts are added.
				if(result == null)
				{
					errCnt++;
				}
				else
				{
					sucCnt += DataConverter.ToInt(result["sucCnt"]);
					errCnt += DataConverter.ToInt(result["errCnt"]);
				}

				progress.ProgressLB.Content = "삭제중(" + (intCnt + 1).ToString() + "/" + cnt + ")";
				progress.ProductProgressPB.Value = intCnt + 1;
				System.Windows.Forms.Application.DoEvents();
				intCnt++;
			}
			progress.Hide();
			// Reloads so deleted rows disappear, also after a stop part-way through.
			UpdateProductDetailGrid();
		}
		#endregion
	}
}
