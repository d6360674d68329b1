// Stand-in for the web pages on the TorlaZa backend's domain: terms, notices, operator and news pages, certificates, parcel tracking, and the billing and card providers' pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace TorlaZaApi
{
    static class Pages
    {
        public static string Html(string title, IEnumerable<string> paragraphs) =>
            "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\"><title>" + E(title) + "</title></head><body><h1>" + E(title) + "</h1>"
            + string.Concat(paragraphs.Select(p => p.StartsWith("<") ? p : "<p>" + E(p) + "</p>")) + "</body></html>";

        public static string Html(string title, IEnumerable<(string Name, string Value)> rows) =>
            Html(title, new[] { "<table>" + string.Concat(rows.Select(r => $"<tr><th>{E(r.Name)}</th><td>{E(r.Value)}</td></tr>")) + "</table>" });

        public static string E(string text) => WebUtility.HtmlEncode(text ?? "");
    }

    sealed partial class Backend
    {
        /// <summary>The HTML of a page under the base URL, or null when there is none.</summary>
        public string PageHtml(string path, Func<string, string> query)
        {
            switch (path)
            {
                case "useRule.do":
                    return Pages.Html("會員使用條款", new[]
                    {
                        "一、會員應提供正確之手機號碼與個人資料，並妥善保管密碼。",
                        "二、車票與商品之購買、退換依各業者及商店之規定辦理。",
                        $"三、轉運幣可於購票時折抵票價，每張車票最多折抵票價之{_set.pointCutRate * 100:0}%，付款後依實付金額每{_set.earnPer}元回饋1點。",
                        "四、會員違反本條款時，本服務得暫停或終止其會員資格。"
                    });
                case "ticketInstruction.do":
                    return Pages.Html("購票須知", new[]
                    {
                        $"一、網路售票至發車前{_set.closeMinutes}分鐘為止，每筆訂單最多{_set.tktLimit}張。",
                        $"二、座位保留{_set.holdMinutes}分鐘，訂單須於{_set.payMinutes}分鐘內完成付款，逾時自動取消。",
                        $"三、發車前{_set.closeMinutes}分鐘以前可辦理退票，酌收票價{_set.refundFeeRate * 100:0}%手續費；每張車票限換票一次。",
                        "四、優待票、軍警票上車時請出示證件。"
                    }.Concat(_seed.ticketKinds.Where(k => k.note != "").Select(k => $"{k.name}：{k.note}")));
                case "privacy.do":
                    return Pages.Html("隱私權政策", new[]
                    {
                        "本服務蒐集您的手機號碼、電子信箱與訂票紀錄，僅用於提供訂票、會員及客服服務。",
                        "除法令規定或經您同意外，不會將個人資料提供予第三人。",
                        "您可於會員中心修改個人資料或申請刪除帳號。"
                    });
                case "news.do":
                    return Pages.Html("最新消息", _seed.bulletins.Select(b => $"{b.time} {b.title}：{b.content}"));
                case "company.do":
                case "contract.do":
                    var company = _seed.Company(query("id") ?? query("compId"));
                    if (company == null)
                        return null;
                    if (path == "contract.do")
                        return Pages.Html(company.name + " 公路汽車客運契約", new[]
                        {
                            $"本契約依公路法訂定，旅客購買{company.name}車票即表示同意本契約。",
                            "旅客應於發車前抵達上車地點，逾時未搭乘者視同放棄。",
                            "因業者因素延誤或停駛時，旅客得全額退票。"
                        });
                    return Pages.Html(company.name, company.content.Select(c => $"{c.title}：{c.content}").Append($"客服電話：{company.tel}")
                        .Concat(_seed.routes.Where(r => r.compId == company.id).Select(r => $"{r.lineName} {string.Join(" → ", r.stops.Select(s => _seed.Station(s.stn).name))}，每日 {string.Join("、", r.times)}")));
                case "transfer.do":
                    var transfer = _seed.transfers.FirstOrDefault(t => t.link.EndsWith("id=" + query("id")));
                    return transfer == null ? null : Pages.Html(transfer.name, new[] { $"{transfer.name}轉乘資訊：由轉運站步行約5分鐘可達。" });
                case "traffic.do":
                    return Pages.Html("即時路況", _seed.routes.Select(r => $"{r.lineName} {_seed.Station(r.stops.First().stn).name} → {_seed.Station(r.stops.Last().stn).name}：車行順暢"));
                case "download.do":
                    return Pages.Html("下載APP", new[] { _seed.share.content, query("os") == "ios" ? "請至 App Store 搜尋「轉運站」。" : "請至 Google Play 搜尋「轉運站」。" });
                case "certificate.do":
                    return Certificate(query("tktNo"), query("type"));
                case "track.do":
                    var shipped = _shopSales.SelectMany(x => x.Orders).FirstOrDefault(o => o.TrackingNo != "" && o.TrackingNo == query("no"));
                    return shipped == null ? null : Pages.Html("物流查詢", new[] { ("物流單號", shipped.TrackingNo), ("收件人", shipped.Sale.Recipient), ("狀態", shipped.Status == "2" ? "配送中" : "已送達") });
                case "otp.do":
                    var otpSale = _sales.FirstOrDefault(s => s.SaleRecNo == query("saleRecNo"));
                    return otpSale == null ? null : Pages.Html("信用卡驗證", new[]
                    {
                        $"訂單 {otpSale.SaleRecNo} 金額 {otpSale.Amount} 元，請輸入簡訊驗證碼。",
                        $"<form method=\"get\" action=\"{_base}otp/Success\"><input type=\"hidden\" name=\"saleRecNo\" value=\"{Pages.E(otpSale.SaleRecNo)}\"><p>驗證碼 <input name=\"otp\" inputmode=\"numeric\"></p><p><button type=\"submit\">確認</button></p></form>",
                        $"<p><a href=\"{_base}otp/Fail?saleRecNo={Pages.E(otpSale.SaleRecNo)}\">取消</a></p>"
                    });
                case "otp/Success":
                    return Pages.Html("信用卡驗證", new[] { "驗證已送出，付款結果由發卡銀行通知。" });
                case "otp/Fail":
                    return Pages.Html("信用卡驗證", new[] { "驗證未完成，請重新付款。" });
                case "pay.do":
                    return PaymentPage(query("saleRecNo"), query("payType"));
                case "Card/Index":
                    if (ByToken(query("m")) == null)
                        return null;
                    return Pages.Html("信用卡綁定", new[]
                    {
                        $"<form method=\"get\" action=\"{_base}Card/Result\"><input type=\"hidden\" name=\"m\" value=\"{Pages.E(query("m"))}\">"
                        + "<p>卡號 <input name=\"no\" inputmode=\"numeric\"></p><p>卡片名稱 <input name=\"name\"></p><p><button type=\"submit\">綁定</button></p></form>"
                    });
                case "Card/Result":
                    var number = BindCard(query("m"), query("no"), query("name"));
                    return number == null ? Pages.Html("信用卡綁定失敗", new[] { "卡號錯誤或登入已失效。" }) : Pages.Html("信用卡綁定成功", new[] { $"已綁定 {number}" });
                case "Card/Fail":
                    return Pages.Html("信用卡綁定失敗", new[] { "綁定未完成，請重新操作。" });
            }
            return null;
        }

        /// <summary>The payment provider's page for a LINE Pay or JKO Pay order. Billing is outside this stand-in: it shows the order and leaves it unpaid.</summary>
        string PaymentPage(string saleRecNo, string payType)
        {
            var sale = _sales.FirstOrDefault(s => s.SaleRecNo == saleRecNo);
            var shop = _shopSales.FirstOrDefault(s => s.SaleRecNo == saleRecNo);
            if (sale == null && shop == null)
                return null;
            int amount = sale?.Amount ?? shop.Amount;
            bool paid = sale != null ? sale.Status == "Y" : shop.PayStatus == 1;
            string provider = payType == "4" ? "LINE Pay" : payType == "3" ? "街口支付" : "付款";
            return Pages.Html(provider, new (string, string)[]
            {
                ("訂單編號", saleRecNo), ("金額", amount + " 元"),
                ("狀態", paid ? "已付款" : amount == 0 ? "無須付款" : "待付款：付款由金流服務商處理，完成後將通知轉運站APP")
            });
        }
    }
}
