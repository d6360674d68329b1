/*
 * Drills through a multi-level list, with each page showing one level's rows through its view
 * model. Tapping a row gathers the chosen rows of this page and of the pages above it in the
 * navigation stack. It then pushes a new page of this kind, moves on to Page_2_7_2, or hands the
 * rows to a page already in the stack and pops back to it. Connect fetches the view model's Url,
 * and GetJson turns the reply into rows, showing a refresh popup when that fails.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;
using TorlaZa.Helpers;
using System.Collections.Generic;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using TorlaZa.Views.Popup;

namespace TorlaZa.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	/// <summary>
	/// 捷運接駁頁面
	/// </summary>
	public partial class Page_2_7_1 : PageBase {
		/// <summary>
		/// Total number of levels for this statistic.
		/// </summary>
		int level;
		/// <summary>
		/// Which level this page shows; it is also used as an index into the navigation stack.
		/// </summary>
		int currentPage;

		public Page_2_7_1 () {
		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="level">該項統計共分幾級物件</param>
		/// <param name="page">目前在第幾級</param>
		/// <param name="list">列表</param>
		public Page_2_7_1(int level, int page, List<object[]> list) {
			InitializeComponent();

			var self = (Page_2_7_1_ViewModel)BindingContext;
			self.set_params(level, page, list);

			this.level = level;
			this.currentPage = page;

			// Shows the arrow header only while deeper levels remain.
			if (level > page) {
				Header.Level = Header.Levels.Arrow;
			}
		}

		/// <summary>
		/// Click發生，帶入所選的值，重生一頁同功能的頁面
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void get_item(object sender, EventArgs e) {
			var self = (Page_2_7_1_ViewModel)BindingContext;

			if (self.Items.Count > self.SelectedIndex) {
				// Rows with a single element cannot be drilled into, so the user is asked to tap
				// again.
				if (self.Items[self.SelectedIndex].Length > 1) {
					List<object[]> list = new List<object[]>();

					int i = 0;
					// Runs until i equals level minus currentPage. Slot 0 takes this page's
					// selected row, and each later slot takes the selected row of the stack page
					// at index i + currentPage, if that page exists.
					while (i + this.currentPage + 1 <= this.level) {
						if (i == 0) {
							list.Add(self.Items[self.SelectedIndex]);
						} else {
							if (Navigation.NavigationStack.Count > i + this.currentPage) {
								var param = (Page_2_7_1_ViewModel)Navigation.NavigationStack[i + this.currentPage].BindingContext;
								list.Add(param.Items[param.SelectedIndex]);
							}
						}

						i++;
					}

					// Example: with level 2 and currentPage 0, the loop ends with i at 2. Since 3
					// >= 2 and the level is below 3, a new page (2, 0) is pushed with both
					// selected rows.
					if (i + 1 >= this.level) {
						if (this.level < 3) { // 該項統計只要到此為止就好
							Navigation.PushAsync(new Page_2_7_1(level, 0, list));
						} else { // 該項統計再往下分，進到捷運路線選局
							Navigation.PushAsync(new Page_2_7_2(this.level, 2, list));
						}
					} else { // 該項統計還沒結束，返回到指定page
						// Removes stack entries from index i + currentPage - 1 down to currentPage
						// + 1. The page then found at index i + currentPage is reloaded with the
						// gathered rows before popping.
						for (int j = i + this.currentPage - 1; j > this.currentPage; j--) {
							Navigation.RemovePage(Navigation.NavigationStack[j]);
						}

						if (Navigation.NavigationStack.Count > i + this.currentPage) {
							var param = (Page_2_7_1_ViewModel)Navigation.NavigationStack[i + this.currentPage].BindingContext;
							param.set_params(level, i + this.currentPage, list);
							param.Initialize();
							Navigation.PopAsync();
						}
					}
				} else { // Not a vaild object
					DependencyService.Get<IProgressStatus>().ShowActionSheet(I18N.I18N.ClickAgain);
				}
			}
		}

		#region "連線"
		async void Connect() {
			if (DependencyService.Get<IConnection>().CheckConnection() == false) {//無網路，不執行後續動作。有對話窗，因此可return後不顯示
				return;
			}

			var self = (Page_2_7_1_ViewModel)BindingContext;
			if (!string.IsNullOrEmpty(self.Url)) {
				DependencyService.Get<IProgressStatus>().StartProgress(I18N.I18N.Loading);
				// A false result from GetJson means the reply was empty or unusable, so the
				// refresh popup is offered.
				var obj = await HttpService.GetAsync(self.Url);
				bool result = GetJson(obj);
				DependencyService.Get<IProgressStatus>().StopProgress();
				if (!result) {
					if (await PopupNavigation.Instance.IsHave<RefreshPopup>() == false)// 避免重複顯示此視窗
						await Navigation.PushPopupAsync(new RefreshPopup(false));
				}
			} else if (self.Items == null || self.Items.Count == 0) {
				Value.IsAdView = false;
				if (await PopupNavigation.Instance.IsHave<RefreshPopup>() == false)// 避免重複顯示此視窗
					await Navigation.PushPopupAsync(new RefreshPopup(false));
			}

			// A list that exists but is empty shows the no-result label. A null list leaves the
			// view as it is.
			if (self.Items != null && self.Items.Count == 0) {
				ListView_1.IsVisible = false;
				Label_NoResult.IsVisible = true;
			}
		}
		void btn_refresh_Clicked(object sender, EventArgs e) {
			Value.IsAdView = false;
			Connect();
		}

		bool GetJson(string obj) {
			if (!string.IsNullOrEmpty(obj)) {
				var self = (Page_2_7_1_ViewModel)BindingContext;
				// With two or more Names, the reply's property named Names[1] holds an array. Each
				// element becomes a pair of its Names[0] and Names[1] values. Otherwise "records"
				// and a success of "OK" are required.
				if (self.Names.Count > 1) {
					var jo = JsonConvert.DeserializeObject<Dictionary<string, object>>(obj);
					if (jo.ContainsKey(self.Names[1]) && jo[self.Names[1]] != null) {
						List<object[]> list = new List<object[]>();
						foreach (var child in JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(jo[self.Names[1]].ToString())) {
							object[] array = new object[2];

							array[0] = child[self.Names[0]].ToString();
							array[1] = child[self.Names[1]].ToString();

							list.Add(array);
						}

						return self.initialize(list);
					}
				} else {
					var jo = JsonConvert.DeserializeObject<Dictionary<string, object>>(obj);
					if (jo.ContainsKey("records") && jo["records"] != null && jo["success"].ToString() == "OK") {
						var list = Getdata(jo["records"].ToString());
						return self.initialize(list);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// 取出陣列回應
		/// </summary>
		/// <param name="records"></param>
		public List<object[]> Getdata(string records) {
			// Turns each key/value pair of the records object into a row of a running number from
			// 1, the key and the value. For example, {"A":"x","B":"y"} gives [1,"A","x"] and
			// [2,"B","y"].
			List<object[]> list = new List<object[]>();

			int i = 1;
			var root = JsonConvert.DeserializeObject<Dictionary<string, object>>(records);
			foreach (var jo in root) {
				object[] array = new object[3];

				array[0] = i++;
				array[1] = jo.Key.ToString();
				array[2] = jo.Value.ToString();

				list.Add(array);
			}

			return list;
		}
		#endregion
	}
}
