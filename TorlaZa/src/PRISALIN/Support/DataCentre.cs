using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Toolbox.Interface;
using TorlaZa.Models;
using TorlaZa.Views;
using Xamarin.Forms;

namespace PRISALIN.Support
{
    /// <summary>
    /// App-wide state: the signed-in member, device services, the loading overlay and the data
    /// several pages share.
    /// </summary>
    public sealed class DataCentre
    {
        private static readonly DataCentre _singleInstance = new DataCentre();
        public static DataCentre Instance => _singleInstance;

        private DataCentre()
        {
        }

        #region 狀態
        public IDevice Device { get; set; }
        public IGoogleManager GoogleManager { get; set; }
        public LoginInfoObject LoginInfo { get; set; } = new LoginInfoObject();

        public double BasicSpace { get; set; } = 1;
        public double BasicFont { get; set; } = 1;

        /// <summary>
        /// A ticket search waiting for the login to finish.
        /// </summary>
        public ITB_O_0303_ViewData TicketSearchCondition { get; set; }

        /// <summary>
        /// A shop product waiting for the login to finish.
        /// </summary>
        public string ProductShoppingID { get; set; } = "";

        /// <summary>
        /// The index is the API idKind; [0] is the national ID.
        /// </summary>
        public string[] IDNumOptions { get; } = { "身分證字號", "居留證號碼", "護照號碼" };

        public string review { get; set; } = "Nan";
        public string ShareLinkMessage { get; set; } = "";

        /// <summary>
        /// The 0315 menu id of the highway bus list.
        /// </summary>
        public string DefaultBusCompanyTypeID { get; set; } = "001";

        // 電子發票格式
        public string RegexPhoneBar { get; } = @"^/[0-9A-Z.+-]{7}$";
        public string RegexDonationCode { get; } = @"^[0-9]{3,7}$";
        public string RegexCompanyInvoice { get; } = @"^[0-9]{8}$";
        public string RegexCertificate { get; } = @"^[A-Z]{2}[0-9]{14}$";

        public static string EmailVerify { get; } = @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$";

        public bool IsLoading { get; private set; }
        public DateTime LoadingAppearingTime { get; private set; }
        #endregion

        #region 載入畫面
        /// <summary>
        /// Args: TextChangedEventArgs(message, background hex).
        /// </summary>
        public event EventHandler LoadingMessageChanged;

        /// <summary>
        /// Hides the dim and the animation for one tick of the loading page.
        /// </summary>
        public event EventHandler LoadingInvisibleSetted;

        private bool _loadingPageReady;

        public void ShowLoading(string text = "", string text2 = "", bool blackBackGround = false)
        {
            IsLoading = true;
            LoadingAppearingTime = DateTime.Now;
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                var service = DependencyService.Get<ILodingPageService>();
                if (!_loadingPageReady)
                    _loadingPageReady = service?.InitLoadingPage(new Page_Loading()) ?? false;
                LoadingMessageChanged?.Invoke(this, new TextChangedEventArgs(text, text2));
                if (!blackBackGround)
                    LoadingInvisibleSetted?.Invoke(this, new ToggledEventArgs(false));
                service?.ShowLoadingPage();
            });
        }

        public void HideLoading()
        {
            IsLoading = false;
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => DependencyService.Get<ILodingPageService>()?.HideLoadingPage());
        }

        public void ChangeLoadingText(string text, string text2 = "")
        {
            LoadingMessageChanged?.Invoke(this, new TextChangedEventArgs(text, text2));
        }
        #endregion

        #region 訊息與資源
        public void ToastMessage(string message, bool isShowShortTime = false)
        {
            Device?.ToastMessage(message, isShowShortTime);
        }

        public void ToastMessage(ResponseBase response)
        {
            Device?.ToastMessage(response);
        }

        public double GetStaticResourceSize(string key)
        {
            return Convert.ToDouble(Application.Current.Resources[key]);
        }

        public Color GetStaticResourceColor(string key)
        {
            return (Color)Application.Current.Resources[key];
        }

        /// <summary>
        /// Args: TextChangedEventArgs(null, url) for each page a web view opens.
        /// </summary>
        public event EventHandler PageWebNavigation;

        public void OnPageWebNavigation(string url)
        {
            PageWebNavigation?.Invoke(this, new TextChangedEventArgs(null, url));
        }
        #endregion

        #region 資料
        private ITB_O_0203R _busCompanyList;
        private ITB_O_0315R _busMenuData;
        private ITB_O_0122R _userPoints;

        /// <summary>
        /// A successful answer is reused for 60 seconds unless useCache is false.
        /// </summary>
        public async Task<ITB_O_0203R> BusCompanyList(bool useCache = true)
        {
            if (!useCache || !IsFresh(_busCompanyList))
                _busCompanyList = await ApiCentre.Instance.Request0203();
            return _busCompanyList;
        }

        public async Task<ITB_O_0315R> BusMenuData(bool useCache = true)
        {
            if (!useCache || !IsFresh(_busMenuData))
                _busMenuData = await ApiCentre.Instance.Request0315(new ITB_O_0315());
            return _busMenuData;
        }

        public async Task<ITB_O_0122R> GetUserAvaliablePoints(bool useCache = true)
        {
            if (!useCache || !IsFresh(_userPoints))
                _userPoints = await ApiCentre.Instance.Request0122();
            return _userPoints;
        }

        private static bool IsFresh(ResponseBase response)
        {
            return response != null && response.result == "0" && !response.CheckDelayTime(60);
        }

        /// <summary>
        /// "臺北市&amp;臺北轉運站" gives { 臺北市: 臺北轉運站 }. The map picker runs them together,
        /// "臺北市臺北轉運站": the area then ends at its first 市 or 縣. Other text gives nothing.
        /// </summary>
        public Dictionary<string, string> ParseStationArea(string text)
        {
            var result = new Dictionary<string, string>();
            var parts = (text ?? "").Split('&');
            var end = parts[0].IndexOfAny(new[] { '市', '縣' });
            if (parts.Length == 2)
                result.Add(parts[0], parts[1]);
            else if (parts.Length == 1 && end > 0 && end < text.Length - 1)
                result.Add(text.Substring(0, end + 1), text.Substring(end + 1));
            return result;
        }

        /// <summary>
        /// Groups "area&amp;station" names by area, keeping their order.
        /// </summary>
        public Dictionary<string, List<string>> ParseStationAreaList(List<string> names)
        {
            var result = new Dictionary<string, List<string>>();
            foreach (var pair in (names ?? new List<string>()).SelectMany(ParseStationArea))
            {
                if (!result.ContainsKey(pair.Key))
                    result.Add(pair.Key, new List<string>());
                if (!result[pair.Key].Contains(pair.Value))
                    result[pair.Key].Add(pair.Value);
            }
            return result;
        }

        public InvoiceDataObj ReadInvoiceData()
        {
            try
            {
                return JsonConvert.DeserializeObject<InvoiceDataObj>(Settings.InvoiceTemplate) ?? new InvoiceDataObj();
            }
            catch (Exception)
            {
                return new InvoiceDataObj();
            }
        }

        public void StorageInvoiceData(InvoiceDataObj data)
        {
            Settings.InvoiceTemplate = JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// True when the server version is newer, compared number by number: "1.2.10" is newer
        /// than "1.2.9".
        /// </summary>
        public bool RunCompareVersion(string current, string server)
        {
            var cur = (current ?? "").Split('.');
            var ser = (server ?? "").Split('.');
            for (int i = 0; i < Math.Max(cur.Length, ser.Length); i++)
            {
                int.TryParse(i < cur.Length ? cur[i] : "0", out int c);
                int.TryParse(i < ser.Length ? ser[i] : "0", out int s);
                if (s != c)
                    return s > c;
            }
            return false;
        }
        #endregion
    }
}
