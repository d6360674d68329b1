// Stand-in for the TorlaZa backend's ticket wallet (05xx) and ticket ledger (0605): QR codes, sharing, refunds, exchange checks, history.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaZa.Models;
using Utility.Toolbox;

namespace TorlaZaApi
{
    sealed partial class Backend
    {
        string QrCode(Ticket t)
        {
            var stamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            return $"TZ|{t.TktNo}|{stamp}|{Cryption.ComputeSHA256Hash(t.TktNo + stamp).Substring(0, 8)}";
        }

        int RefundFee(Ticket t) => (int)Math.Ceiling(t.Price * _set.refundFeeRate);

        /// <summary>The part of a sale-wide amount (redeemed or earned points) that belongs to one ticket.</summary>
        static int Share(int amount, Ticket t) => t.Sale.Total == 0 ? 0 : amount * t.Net / t.Sale.Total;

        int RefundAmount(Ticket t) => Math.Max(0, t.Net - RefundFee(t) - Share(t.Sale.Redeem, t));

        Ticket MyTicket(Req r, Member m) =>
            MySale(r, m).Tickets.FirstOrDefault(t => t.TktNo == r["tktNo"]) ?? throw new ApiError("E059", "查無此車票");

        /// <summary>"" when the member may refund the ticket, else the reason.</summary>
        string RefundRefusal(Ticket t, Member m)
        {
            if (t.Holder != m.Id || t.Sale.MemberId != m.Id)
                return t.Status == "G" ? "受贈的車票請先退回分享者" : "非本人購買的車票";
            if (t.Sale.Status != "Y" || t.Status == "C")
                return "此車票尚未完成付款";
            if (t.Status == "S")
                return "此車票分享中，請先取消分享";
            if (t.Status != "N")
                return "此車票已使用、退票或失效";
            if (TicketStatus(t) != "O" && t.Sale.Depart <= DateTime.Now.AddMinutes(_set.closeMinutes))
                return $"發車前{_set.closeMinutes}分鐘內無法辦理退票";
            return "";
        }

        string ChangeRefusal(Ticket t, Member m)
        {
            var refusal = RefundRefusal(t, m);
            if (refusal != "")
                return refusal.Replace("退票", "換票");
            if (TicketStatus(t) == "O")
                return "此車票已過期，無法換票";
            return t.IsChange ? "此車票已換票過，無法再次換票" : "";
        }

        /// <summary>A paid ticket's status for the history: unused past its departure counts as expired, O (the buyer's own, still to be refunded) or D.</summary>
        static string TicketStatus(Ticket t) =>
            (t.Status == "N" || t.Status == "G" || t.Status == "S") && t.Sale.Depart.AddMinutes(30) < DateTime.Now ? (t.Status == "N" ? "O" : "D") : t.Status;

        ITB_O_0501R T0501(Req r)
        {
            var m = Auth(r);
            var response = new ITB_O_0501R();
            foreach (var s in _sales.Where(s => s.Tickets.Any(t => t.Holder == m.Id)).OrderBy(s => s.Depart))
            {
                var mine = s.Tickets.Where(t => t.Holder == m.Id && "CNSG".Contains(t.Status)).ToList();
                if (mine.Count == 0 || s.Depart.AddMinutes(30) < DateTime.Now)
                    continue;
                var company = _seed.Company(s.CompId);
                Station beg = _seed.Station(s.BegStnId), end = _seed.Station(s.EndStnId);
                response.list.Add(new ITB_O_0501R_Data
                {
                    compId = s.CompId, compName = company.name, compLogo = company.logo, saleRecNo = s.SaleRecNo, schNo = s.SchNo, schTime = Fmt(s.Depart),
                    begStnName = beg.name, begAreaName = beg.area, begStnId = beg.id, endStnName = end.name, endAreaName = end.area, endStnId = end.id, begStnNote = beg.note,
                    seatNo = string.Join("、", mine.Select(t => t.SeatNo)), tktKindName = string.Join("、", mine.Select(t => t.KindName).Distinct()),
                    tktPrice = mine.Sum(t => t.Price).ToString(), wifi = s.Trip.Route.wifi, usb = s.Trip.Route.usb, wc = s.Trip.Route.wc, isDay = false,
                    saleRecStatus = s.Status, isPay = s.Status == "Y", typeId = s.Trip.Route.typeId,
                    tktDtlList = mine.Select(t => new ITB_O_0501R_tktDtl
                    {
                        qrCode = t.Status == "N" || t.Status == "G" ? QrCode(t) : "", tktNo = t.TktNo, seatNo = t.SeatNo, TktKindName = t.KindName, TktPrice = t.Price.ToString(),
                        ProcessFee = t.ProcessFee.ToString(), subsidy = t.Subsidy.ToString(), refProcessFee = RefundFee(t).ToString(), tktStatus = s.Status == "D" ? "D" : t.Status,
                        isChange = t.IsChange, selfBoarding = s.Trip.Route.assignSeat ? "" : "P", isSelfBoarding = t.Status == "N" || t.Status == "G"
                    }).ToList()
                });
            }
            return response;
        }

        ITB_O_0502R T0502(Req r)
        {
            var m = Auth(r);
            var (from, to) = Window(r);
            var wanted = r["tktStatus"] == "" ? "ERDO" : r["tktStatus"] == "D" ? "DO" : r["tktStatus"];
            var response = new ITB_O_0502R();
            foreach (var s in _sales.Where(s => s.Status == "Y" && s.Depart >= from && s.Depart <= to).OrderByDescending(s => s.Depart))
            {
                var mine = s.Tickets.Where(t => (t.Holder == m.Id || (t.Status == "R" && s.MemberId == m.Id)) && wanted.Contains(TicketStatus(t))).ToList();
                if (mine.Count == 0)
                    continue;
                var company = _seed.Company(s.CompId);
                Station beg = _seed.Station(s.BegStnId), end = _seed.Station(s.EndStnId);
                response.list.Add(new ITB_O_0502R_Data
                {
                    wifi = s.Trip.Route.wifi, usb = s.Trip.Route.usb, wc = s.Trip.Route.wc, compId = s.CompId, compName = company.name, compLogo = company.logo,
                    saleRecNo = s.SaleRecNo, schTime = Fmt(s.Depart), begStnName = beg.name, endStnName = end.name, begAreaName = beg.area, begStnId = beg.id,
                    endAreaName = end.area, endStnId = end.id, begStnNote = beg.note, seatNo = string.Join("、", mine.Select(t => t.SeatNo)),
                    TktKindName = string.Join("、", mine.Select(t => t.KindName).Distinct()), TktPrice = mine.Sum(t => t.Price).ToString(),
                    tktDtlList = mine.Select(t => new ITB_O_0502R_tktDtl
                    {
                        tktNo = t.TktNo, seatNo = t.SeatNo, TktKindName = t.KindName, TktPrice = t.Price.ToString(), ProcessFee = t.ProcessFee.ToString(),
                        refProcessFee = t.Status == "R" ? t.RefundFee.ToString() : RefundFee(t).ToString(), subsidy = t.Subsidy.ToString(), tktStatus = TicketStatus(t), qrCode = TicketStatus(t) == "O" ? QrCode(t) : "",
                        certificatePayTime = Fmt(s.PaidAt), certificateRefundTime = t.Status == "R" ? Fmt(t.RefundedAt) : ""
                    }).ToList()
                });
            }
            return response;
        }

        ITB_O_0503R T0503(Req r)
        {
            var m = Auth(r);
            var t = MyTicket(r, m);
            string type = r["type"];
            bool issued = type == "refund" ? t.Status == "R" : type == "boarding" ? t.Status == "E" : t.Sale.Status == "Y";
            if (!issued || (type != "refund" && type != "boarding" && type != "pay"))
                throw new ApiError("E060", "此車票無此憑證");
            return new ITB_O_0503R { certificateUrl = $"{_base}certificate.do?tktNo={t.TktNo}&type={type}" };
        }

        ITB_O_0504R T0504(Req r)
        {
            var m = Auth(r);
            var t = MyTicket(r, m);
            if (t.Holder != m.Id || t.Sale.MemberId != m.Id || t.Status != "N" || t.Sale.Status != "Y")
                throw new ApiError("E061", "此車票無法分享");
            if (t.Sale.Depart <= DateTime.Now)
                throw new ApiError("E062", "此班次已發車，無法分享");
            t.Status = "S";
            t.ShareCode = Code(8);
            t.ShareViewers.Clear();
            return new ITB_O_0504R { shareTktCode = t.ShareCode, shareTktUrl = $"tbswdt://ticket/{t.ShareCode}" };
        }

        ITB_O_0505R T0505(Req r)
        {
            var m = Auth(r);
            var t = _sales.Where(s => s.SaleRecNo == r["saleRecNo"]).SelectMany(s => s.Tickets).FirstOrDefault(x => x.TktNo == r["tktNo"]);
            if (t == null || t.Status != "S" || (t.Holder != m.Id && !t.ShareViewers.Contains(m.Id)))
                throw new ApiError("E063", "此車票不在分享中");
            t.Status = "N";
            t.ShareCode = "";
            return new ITB_O_0505R { message = "已取消分享" };
        }

        ITB_O_0506R T0506(Req r)
        {
            var m = Auth(r);
            var code = r["shareTktCode"].Trim().ToUpperInvariant();
            var t = _sales.SelectMany(s => s.Tickets).FirstOrDefault(x => x.Status == "S" && x.ShareCode == code && code != "") ?? throw new ApiError("E064", "領票代碼無效或已被領取");
            if (t.Holder == m.Id)
                throw new ApiError("E065", "無法領取自己分享的車票");
            if (t.Sale.Depart <= DateTime.Now)
                throw new ApiError("E062", "此班次已發車，無法領取");
            t.ShareViewers.Add(m.Id);
            var s = t.Sale;
            var company = _seed.Company(s.CompId);
            var response = new ITB_O_0506R
            {
                shareTktCode = code, type = r["type"], compId = s.CompId, compName = company.name, compLogo = company.logo, saleRecNo = s.SaleRecNo, tktNo = t.TktNo,
                schTime = Fmt(s.Depart), begStnName = _seed.Station(s.BegStnId).name, endStnName = _seed.Station(s.EndStnId).name, begStnNote = _seed.Station(s.BegStnId).note,
                seatNo = t.SeatNo, tktKindName = t.KindName, tktPrice = t.Price.ToString(), processFee = t.ProcessFee.ToString(), subsidy = t.Subsidy.ToString(),
                wifi = s.Trip.Route.wifi, usb = s.Trip.Route.usb, wc = s.Trip.Route.wc
            };
            if (r["type"] == "2")
            {
                t.Sharer = t.Holder;
                t.Holder = m.Id;
                t.Status = "G";
                t.ShareCode = "";
                response.message = "領票成功，車票已加入我的票券";
                Notify(ById(t.Sharer), "車票已被領取", $"您分享的車票 {t.TktNo}（座位 {t.SeatNo}）已由 {m.Name} 領取。");
            }
            return response;
        }

        ITB_O_0507R T0507(Req r)
        {
            var m = Auth(r);
            var trip = _seed.Trip(r["schNo"]) ?? throw new ApiError("E040", "查無此班次");
            var seats = r.List("seatNo");
            var mine = SoldTickets(trip).Where(t => t.Holder == m.Id).Select(t => t.SeatNo).ToList();
            var response = new ITB_O_0507R();
            foreach (var (col, row, seatNo) in CarType(trip).Grid())
                response.list.Add(new ITB_O_0507R_Data
                {
                    col = col.ToString(), row = row.ToString(), seatNo = seatNo,
                    status = seatNo == "" ? "N" : seats.Contains(seatNo) && mine.Contains(seatNo) ? "D" : SeatStatus(trip, seatNo, null)
                });
            return response;
        }

        ITB_O_0508R T0508(Req r)
        {
            var m = Auth(r);
            var t = MyTicket(r, m);
            var refusal = RefundRefusal(t, m);
            if (refusal != "")
                throw new ApiError("E066", refusal);
            int amount = RefundAmount(t), redeem = Share(t.Sale.Redeem, t), earned = Share(t.Sale.Earned, t);
            t.Status = "R";
            t.RefundFee = RefundFee(t);
            t.RefundedAt = DateTime.Now;
            var company = _seed.Company(t.Sale.CompId).name;
            AddPoints(m, redeem, company, "退票退還折抵", t.TktNo);
            AddPoints(m, -Math.Min(earned, m.Balance), company, "退票扣回回饋", t.TktNo);
            Notify(m, "退票成功", $"車票 {t.TktNo} 已退票，退款 {amount} 元（手續費 {t.RefundFee} 元）。");
            return new ITB_O_0508R { refundResult = true, refundResultMsg = $"退款 {amount} 元將於7-14個工作天退回原付款方式" };
        }

        ITB_O_0509R T0509(Req r)
        {
            var m = Auth(r);
            var t = MyTicket(r, m);
            if (t.Holder != m.Id || t.Status != "G")
                throw new ApiError("E067", "此車票非受贈車票");
            t.Holder = t.Sharer;
            t.Sharer = "";
            t.Status = "N";
            Notify(ById(t.Holder), "車票已退回", $"車票 {t.TktNo}（座位 {t.SeatNo}）已由受贈者退回。");
            return new ITB_O_0509R { message = "車票已退回分享者" };
        }

        ITB_O_0510R T0510(Req r)
        {
            var m = Auth(r);
            var t = MyTicket(r, m);
            var refusal = RefundRefusal(t, m);
            if (refusal != "")
                return new ITB_O_0510R { flag = false, popupMsg = refusal, isInvoice = false };
            return new ITB_O_0510R { flag = true, popupMsg = $"退票將收取手續費 {RefundFee(t)} 元，退款金額 {RefundAmount(t)} 元，確定要退票嗎？", isInvoice = t.Sale.Amount > 0 };
        }

        ITB_O_0511R T0511(Req r)
        {
            var m = Auth(r);
            var response = new ITB_O_0511R();
            foreach (var t in MySale(r, m).Tickets.Where(t => t.Holder == m.Id && (t.Status == "N" || t.Status == "G")))
                response.list.Add(new ITB_O_0511R_Data { tktNo = t.TktNo, qrCode = QrCode(t) });
            return response;
        }

        ITB_O_0512R T0512(Req r)
        {
            var m = Auth(r);
            var refusal = ChangeRefusal(MyTicket(r, m), m);
            return new ITB_O_0512R { flag = refusal == "", popupMsg = refusal };
        }

        ITB_O_0605R T0605(Req r)
        {
            var m = Auth(r);
            var (from, to) = Window(r);
            var entries = new List<(DateTime Time, ITB_O_0605R_Data Data)>();
            foreach (var s in _sales.Where(s => s.MemberId == m.Id && s.Status == "Y"))
            {
                var company = _seed.Company(s.CompId).name;
                var line = $"{_seed.Station(s.BegStnId).name}→{_seed.Station(s.EndStnId).name}";
                entries.Add((s.PaidAt, new ITB_O_0605R_Data { compName = company, transDesc = $"{(s.Replaces != null ? "換票" : "購票")} {line} {s.Tickets.Count}張", payRecNo = s.SaleRecNo, transDateTime = Fmt(s.PaidAt), transAmt = s.Amount.ToString() }));
                foreach (var t in s.Tickets.Where(t => t.Status == "R" && !_sales.Any(x => x.Replaces == t)))
                    entries.Add((t.RefundedAt, new ITB_O_0605R_Data { compName = company, transDesc = $"退票 {line} 座位{t.SeatNo}", payRecNo = t.TktNo, transDateTime = Fmt(t.RefundedAt), transAmt = (-RefundAmount(t)).ToString() }));
            }
            var response = new ITB_O_0605R();
            response.list = Page(entries.Where(e => e.Time >= from && e.Time <= to).OrderByDescending(e => e.Time).Select(e => e.Data), r["pageIndex"], out bool isEnd);
            response.isEnd = isEnd;
            return response;
        }

        /// <summary>The certificate page behind 0503's URL.</summary>
        public string Certificate(string tktNo, string type)
        {
            var t = _sales.SelectMany(s => s.Tickets).FirstOrDefault(x => x.TktNo == tktNo);
            if (t == null)
                return null;
            var s = t.Sale;
            string title = type == "refund" ? "退票證明" : type == "boarding" ? "乘車證明" : "購票證明";
            var rows = new List<(string, string)>
            {
                ("業者", _seed.Company(s.CompId).name), ("訂單編號", s.SaleRecNo), ("票號", t.TktNo), ("班次", s.SchNo), ("發車時間", Fmt(s.Depart)),
                ("起訖站", $"{_seed.Station(s.BegStnId).name} → {_seed.Station(s.EndStnId).name}"), ("座位", t.SeatNo), ("票種", t.KindName), ("票價", t.Price + " 元"),
                ("付款時間", s.Status == "Y" ? Fmt(s.PaidAt) : "未付款")
            };
            if (type == "refund" && t.Status == "R")
                rows.Add(("退票時間", Fmt(t.RefundedAt)));
            return Pages.Html(title, rows);
        }
    }
}
