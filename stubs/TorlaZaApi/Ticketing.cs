// Stand-in for the TorlaZa backend's ticketing transactions (03xx): stations, timetable search, fares, seat maps and holds, sales and their payment, boarding.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TorlaZa.Models;

namespace TorlaZaApi
{
    sealed partial class Backend
    {
        static int KindPrice(int fare, Kind kind) => (int)Math.Round(fare * kind.rate, MidpointRounding.AwayFromZero);

        int PriceCut(int price) => (int)(price * _set.pointCutRate);

        /// <summary>Origins and destinations of the routes of a service type (and operator); one chosen end narrows the other list.</summary>
        (List<string> Beg, List<string> End) StationLists(string typeId, string begName, string endName, string compId)
        {
            var b = _seed.StationByName(begName);
            var e = _seed.StationByName(endName);
            var pairs = _seed.routes
                .Where(x => (typeId == "" || x.typeId == typeId) && (compId == null || x.compId == compId))
                .SelectMany(x => x.stops.SelectMany((s, i) => x.stops.Skip(i + 1).Select(t => (Beg: s.stn, End: t.stn))))
                .ToList();
            List<string> names(IEnumerable<string> ids) => _seed.stations.Where(s => ids.Contains(s.id)).Select(s => s.Full).ToList();
            var begList = endName != "" && e == null ? new List<string>() : names(pairs.Where(p => e == null || p.End == e.id).Select(p => p.Beg));
            var endList = begName != "" && b == null ? new List<string>() : names(pairs.Where(p => b == null || p.Beg == b.id).Select(p => p.End));
            return (begList, endList);
        }

        /// <summary>The departure a request names by compId, schNo, begStnId and endStnId.</summary>
        Trip TripOf(Req r)
        {
            var trip = _seed.Trip(r["schNo"]);
            if (trip == null || (r["compId"] != "" && trip.Route.compId != r["compId"]))
                throw new ApiError("E040", "查無此班次");
            if (!trip.Route.Serves(r["begStnId"], r["endStnId"]))
                throw new ApiError("E041", "此班次未行經所選起訖站");
            return trip;
        }

        bool Bookable(Trip trip, string begStnId)
        {
            var depart = trip.At(begStnId);
            return depart > DateTime.Now.AddMinutes(_set.closeMinutes) && depart <= DateTime.Today.AddDays(_set.bookDays + 1);
        }

        Dictionary<string, Hold> Holds(Trip trip)
        {
            if (!_holds.TryGetValue(trip.SchNo, out var holds))
                _holds[trip.SchNo] = holds = new Dictionary<string, Hold>();
            return holds;
        }

        IEnumerable<Ticket> SoldTickets(Trip trip) =>
            _sales.Where(s => s.SchNo == trip.SchNo && s.Status != "D").SelectMany(s => s.Tickets).Where(t => t.Status != "R");

        /// <summary>Y free, D held by the viewer, A held by someone else, X sold, N not for sale.</summary>
        string SeatStatus(Trip trip, string seatNo, Member viewer)
        {
            var carType = CarType(trip);
            if (carType.reserved.Contains(seatNo))
                return "N";
            if (SoldTickets(trip).Any(t => t.SeatNo == seatNo))
                return "X";
            if (Holds(trip).TryGetValue(seatNo, out var hold))
                return viewer != null && hold.MemberId == viewer.Id ? "D" : "A";
            return "Y";
        }

        CarType CarType(Trip trip) => _seed.carTypes.First(c => c.id == trip.Route.carType);

        int EmptySeats(Trip trip) => CarType(trip).Seats().Count(s => SeatStatus(trip, s, null) == "Y");

        void Release(Trip trip, Member m)
        {
            var holds = Holds(trip);
            foreach (var seat in holds.Where(h => h.Value.MemberId == m.Id).Select(h => h.Key).ToList())
                holds.Remove(seat);
        }

        ITB_O_0302R T0302(Req r)
        {
            var (beg, end) = StationLists(r["typeId"], r["begStnName"], r["endStnName"], null);
            return new ITB_O_0302R { begList = beg, endList = end };
        }

        ITB_O_0303R T0303(Req r)
        {
            var beg = _seed.StationByName(r["begStnName"]) ?? throw new ApiError("E042", "請選擇起站");
            var end = _seed.StationByName(r["endStnName"]) ?? throw new ApiError("E043", "請選擇迄站");
            var time = ParseTime(r["time"]) ?? DateTime.Now;
            var compIds = r.List("compIds");
            var services = r.List("serviceIds").Select(s => s.ToUpperInvariant()).ToList();
            var trips = _seed.Trips(time, time)
                .Where(t => t.Route.Serves(beg.id, end.id) && (compIds.Count == 0 || compIds.Contains(t.Route.compId)))
                .Where(t => (!services.Contains("WIFI") || t.Route.wifi) && (!services.Contains("USB") || t.Route.usb) && (!services.Contains("WC") || t.Route.wc))
                .Where(t => t.At(beg.id) >= time && t.At(beg.id).Date == time.Date && Bookable(t, beg.id))
                .ToList();
            var response = new ITB_O_0303R();
            foreach (var t in trips.OrderBy(t => r["sort"] == "P" ? t.Route.Fare(beg.id, end.id) : 0).ThenBy(t => t.At(beg.id)))
                response.list.Add(new ITB_O_0303R_Data
                {
                    schTime = Fmt(t.At(beg.id)), compId = t.Route.compId, begStnId = beg.id, endStnId = end.id, schNo = t.SchNo, carType = t.Route.carType,
                    emptySeats = EmptySeats(t).ToString(), tktLimit = _set.tktLimit.ToString(), assignSeat = t.Route.assignSeat,
                    wifi = t.Route.wifi, usb = t.Route.usb, wc = t.Route.wc, note = t.Route.note,
                    price = t.Route.Fare(beg.id, end.id), subsidy = t.Route.subsidy, isDay = false, needReal = false
                });
            return response;
        }

        ITB_O_0304R T0304(Req r)
        {
            var trip = TripOf(r);
            int fare = trip.Route.Fare(r["begStnId"], r["endStnId"]);
            var response = new ITB_O_0304R { compId = trip.Route.compId, schNo = trip.SchNo };
            foreach (var k in _seed.ticketKinds)
                response.tktPriceList.Add(new ITB_O_0304R_Data
                {
                    tktKindId = k.id, tktKindName = k.name, tktPrice = KindPrice(fare, k).ToString(), tktPriceCut = PriceCut(KindPrice(fare, k)).ToString(),
                    processFee = trip.Route.processFee.ToString(), subsidy = trip.Route.subsidy.ToString(), tktKindNote = k.note
                });
            return response;
        }

        ITB_O_0305R T0305(Req r)
        {
            var trip = TripOf(r);
            if (!Bookable(trip, r["begStnId"]))
                throw new ApiError("S032", "此班次已停止售票，請重新查詢班次");
            var response = new ITB_O_0305R();
            foreach (var (col, row, seatNo) in CarType(trip).Grid())
                response.list.Add(new ITB_O_0305R_Data { col = col.ToString(), row = row.ToString(), seatNo = seatNo, status = seatNo == "" ? "N" : SeatStatus(trip, seatNo, r.Session) });
            return response;
        }

        /// <summary>Holds the seats for the member, paired in order with the ticket kinds; earlier holds on the departure are let go.</summary>
        void HoldSeats(Trip trip, Member m, List<string> seats, List<string> kinds)
        {
            Release(trip, m);
            var holds = Holds(trip);
            for (int i = 0; i < seats.Count; i++)
                holds[seats[i]] = new Hold { MemberId = m.Id, KindId = kinds[i], Expires = DateTime.Now.AddMinutes(_set.holdMinutes) };
        }

        void CheckKinds(List<string> kinds)
        {
            if (kinds.Count == 0)
                throw new ApiError("E044", "請選擇票種與張數");
            if (kinds.Count > _set.tktLimit)
                throw new ApiError("E045", $"每筆訂單最多{_set.tktLimit}張");
            if (kinds.Any(k => _seed.Kind(k) == null))
                throw new ApiError("E046", "票種錯誤");
        }

        ITB_O_0306R T0306(Req r)
        {
            var m = Auth(r);
            var trip = TripOf(r);
            if (!Bookable(trip, r["begStnId"]))
                throw new ApiError("S032", "此班次已停止售票，請重新查詢班次");
            var kinds = r.Items("defaultSeat").Select(d => d["tktKindId"]).ToList();
            var seats = r.List("newSeatNo");
            CheckKinds(kinds);
            if (seats.Count != kinds.Count || seats.Distinct().Count() != seats.Count)
                throw new ApiError("E047", "座位數與票數不符");
            var busy = seats.FirstOrDefault(s => !CarType(trip).Seats().Contains(s) || SeatStatus(trip, s, m) is var st && st != "Y" && st != "D");
            if (busy != null)
                throw new ApiError("E048", $"座位 {busy} 已被選走，請重新選位");
            HoldSeats(trip, m, seats, kinds);
            return new ITB_O_0306R();
        }

        ITB_O_0310R T0310(Req r)
        {
            var m = Auth(r);
            var trip = TripOf(r);
            if (!Bookable(trip, r["begStnId"]))
                throw new ApiError("S032", "此班次已停止售票，請重新查詢班次");
            var kinds = r.Items("tktKindNum").SelectMany(k => Enumerable.Repeat(k["tktKindId"], Math.Max(0, k.Int("num")))).ToList();
            CheckKinds(kinds);
            Release(trip, m);
            var free = CarType(trip).Seats().Where(s => SeatStatus(trip, s, m) == "Y").Take(kinds.Count).ToList();
            if (free.Count < kinds.Count)
                throw new ApiError("E049", "本班次座位數不足，請重新選擇班次");
            HoldSeats(trip, m, free, kinds);
            return new ITB_O_0310R { list = free.Select((s, i) => new ITB_O_0310R_Default { seatNo = s, tktKindId = kinds[i] }).ToList() };
        }

        ITB_O_0311R T0311(Req r)
        {
            var trip = TripOf(r);
            if (!Bookable(trip, r["begStnId"]))
                return new ITB_O_0311R { flag = false, popupMsg = $"發車前{_set.closeMinutes}分鐘停止網路售票，請至櫃檯購票" };
            if (EmptySeats(trip) == 0)
                return new ITB_O_0311R { flag = false, popupMsg = "本班次已客滿，請選擇其他班次" };
            if (!trip.Route.assignSeat)
                return new ITB_O_0311R { flag = true, popupMsg = "本班次為非對號座，座位由系統配位，請依現場排隊順序上車" };
            return new ITB_O_0311R { flag = true };
        }

        /// <summary>Checks the payment method of a new or retried payment and answers as the provider would: nothing is paid here.</summary>
        (string Result, string Message, string Url) Payment(Member m, string saleRecNo, int amount, string payType, string cardToken, string typeId)
        {
            if (amount == 0)
                return ("0000", "付款完成", $"{_base}pay.do?saleRecNo={saleRecNo}&payType={payType}&typeId={typeId}");
            switch (payType)
            {
                case "1":
                    if (!m.Cards.Any(c => c.Token == cardToken && c.Status != "0"))
                        throw new ApiError("E050", "請選擇信用卡");
                    return ("", "付款處理中，請稍候", "");
                case "3":
                case "4":
                    return ("", "請於付款頁面完成付款", $"{_base}pay.do?saleRecNo={saleRecNo}&payType={payType}&typeId={typeId}");
                default:
                    throw new ApiError("E051", "請選擇付款方式");
            }
        }

        Sale MySale(Req r, Member m) =>
            _sales.FirstOrDefault(s => s.SaleRecNo == r["saleRecNo"] && (s.MemberId == m.Id || s.Tickets.Any(t => t.Holder == m.Id))) ?? throw new ApiError("E052", "查無此訂單");

        ITB_O_0307R T0307(Req r)
        {
            var m = Auth(r);
            var trip = TripOf(r);
            string beg = r["begStnId"], end = r["endStnId"];
            if (!Bookable(trip, beg))
                throw new ApiError("S032", "此班次已停止售票，請重新查詢班次");
            var items = r.Items("tktList");
            CheckKinds(items.Select(i => i["tktKindId"]).ToList());
            var holds = Holds(trip);
            var lost = items.FirstOrDefault(i => !holds.TryGetValue(i["seatNo"], out var h) || h.MemberId != m.Id);
            if (lost != null)
                throw new ApiError("E053", "座位保留已逾時，請重新選位");
            Ticket old = null;
            if (r["chgSaleRecNo"] != "")
            {
                old = _sales.Where(s => s.SaleRecNo == r["chgSaleRecNo"]).SelectMany(s => s.Tickets).FirstOrDefault(t => t.TktNo == r["chgTktNo"]);
                var refusal = old == null ? "查無原車票" : ChangeRefusal(old, m);
                if (refusal != "")
                    throw new ApiError("E054", refusal);
                if (items.Count != 1 || old.Sale.CompId != trip.Route.compId)
                    throw new ApiError("E055", "換票限同一業者之一張車票");
            }
            var sale = new Sale
            {
                SaleRecNo = Next("T"), MemberId = m.Id, CompId = trip.Route.compId, SchNo = trip.SchNo, Trip = trip, BegStnId = beg, EndStnId = end,
                PayType = r["payType"], CardToken = r["cardToken"], UmajiUUID = r["umajiUUID"], InvoiceType = r["invoiceType"], Replaces = old
            };
            foreach (var item in items)
            {
                var ticket = NewTicket(sale, _seed.Kind(item["tktKindId"]), item["seatNo"]);
                ticket.IsChange = old != null;
                sale.Tickets.Add(ticket);
            }
            int redeem = Math.Max(0, r.Int("redeem"));
            if (redeem > sale.Tickets.Sum(t => PriceCut(t.Price)) || redeem > m.Balance)
                throw new ApiError("E056", "轉運幣折抵點數錯誤或點數不足");
            sale.Redeem = redeem;
            sale.Amount = Math.Max(0, sale.Total - redeem - (old?.Net ?? 0));
            var (payResult, payMessage, url) = Payment(m, sale.SaleRecNo, sale.Amount, sale.PayType, sale.CardToken, trip.Route.typeId);
            foreach (var t in sale.Tickets)
                holds.Remove(t.SeatNo);
            AddPoints(m, -redeem, _seed.Company(sale.CompId).name, "購票折抵", sale.SaleRecNo);
            _sales.Add(sale);
            if (sale.Amount == 0)
                Complete(sale);
            return new ITB_O_0307R
            {
                payType = sale.PayType, payResult = Otp(sale) == "" ? payResult : "8000", payResultMsg = payMessage, paymentUrl = url, otpUrl = Otp(sale),
                saleRecNo = sale.SaleRecNo, bnsPoint = (sale.Amount / _set.earnPer).ToString(), typeId = trip.Route.typeId
            };
        }

        /// <summary>The sale's next ticket, of a kind on a seat, priced by the sale's departure and stations.</summary>
        Ticket NewTicket(Sale sale, Kind kind, string seatNo)
        {
            var route = sale.Trip.Route;
            return new Ticket
            {
                Sale = sale, TktNo = sale.SaleRecNo + (sale.Tickets.Count + 1).ToString("D2"), KindId = kind.id, KindName = kind.name, SeatNo = seatNo,
                Price = KindPrice(route.Fare(sale.BegStnId, sale.EndStnId), kind), ProcessFee = route.processFee, Subsidy = route.subsidy, Holder = sale.MemberId
            };
        }

        /// <summary>A booking of the seed, bought and paid before the start: its tickets valid, or used where the seed says.</summary>
        void Booked(SeedBooking b)
        {
            var trip = new Trip(_seed.routes.First(x => x.lineName == b.lineName), DateTime.Today.AddDays(b.day) + TimeSpan.Parse(b.time, CultureInfo.InvariantCulture));
            var paid = DateTime.Today.AddDays(b.paidDay) + TimeSpan.Parse(b.paidTime, CultureInfo.InvariantCulture);
            var sale = new Sale
            {
                SaleRecNo = "T" + paid.ToString("yyMMdd") + (++_seq).ToString("D4"), MemberId = ByPhone(b.phone).Id, CompId = trip.Route.compId, SchNo = trip.SchNo, Trip = trip,
                BegStnId = b.beg, EndStnId = b.end, PayType = b.payType, Status = "Y", Created = paid, PaidAt = paid
            };
            foreach (var t in b.tickets)
            {
                var ticket = NewTicket(sale, _seed.Kind(t.kind), t.seat);
                ticket.Status = t.status;
                sale.Tickets.Add(ticket);
            }
            sale.Amount = sale.Total;
            sale.Earned = sale.Amount / _set.earnPer;
            _sales.Add(sale);
        }

        ITB_O_0308R T0308(Req r)
        {
            var m = Auth(r);
            var sale = MySale(r, m);
            if (sale.Status != "C")
                throw new ApiError("E057", sale.Status == "Y" ? "此訂單已付款" : "此訂單已逾期，請重新購票");
            var (payResult, payMessage, url) = Payment(m, sale.SaleRecNo, sale.Amount, r["payType"], r["cardToken"], sale.Trip.Route.typeId);
            sale.PayType = r["payType"];
            sale.CardToken = r["cardToken"];
            return new ITB_O_0308R { payType = sale.PayType, payResult = Otp(sale) == "" ? payResult : "8000", payResultMsg = payMessage, paymentUrl = url, otpUrl = Otp(sale), saleRecNo = sale.SaleRecNo, typeId = sale.Trip.Route.typeId };
        }

        /// <summary>A card payment of a ticket sale goes on at the card issuer's OTP page (3-D Secure); an empty string for other payments.</summary>
        string Otp(Sale sale) => sale.PayType == "1" && sale.Amount > 0 && sale.Status == "C" ? $"{_base}otp.do?saleRecNo={sale.SaleRecNo}" : "";

        /// <summary>Payment confirmed: tickets become valid, points are earned, an exchanged ticket is closed.</summary>
        void Complete(Sale sale)
        {
            sale.Status = "Y";
            sale.PaidAt = DateTime.Now;
            sale.Earned = sale.Amount / _set.earnPer;
            foreach (var t in sale.Tickets.Where(t => t.Status == "C"))
                t.Status = "N";
            if (sale.Replaces != null)
            {
                sale.Replaces.Status = "R";
                sale.Replaces.RefundedAt = DateTime.Now;
            }
            var m = ById(sale.MemberId);
            if (m == null)
                return;
            AddPoints(m, sale.Earned, _seed.Company(sale.CompId).name, "購票回饋", sale.SaleRecNo);
            Notify(m, sale.Replaces != null ? "換票成功" : "購票成功",
                $"{sale.Depart:yyyy/MM/dd HH:mm} {_seed.Station(sale.BegStnId).name} → {_seed.Station(sale.EndStnId).name} 共{sale.Tickets.Count}張，付款完成。");
        }

        ITB_O_0309R T0309(Req r)
        {
            var m = Auth(r);
            var s = MySale(r, m);
            var company = _seed.Company(s.CompId);
            Station beg = _seed.Station(s.BegStnId), end = _seed.Station(s.EndStnId);
            var response = new ITB_O_0309R
            {
                compId = s.CompId, compName = company.name, compLogo = company.logo, saleRecNo = s.SaleRecNo, schNo = s.SchNo, schTime = Fmt(s.Depart),
                begStnName = beg.name, begAreaName = beg.area, endStnName = end.name, endAreaName = end.area, begStnNote = beg.note,
                bnsPoint = (s.Status == "Y" ? s.Earned : s.Amount / _set.earnPer).ToString(),
                wifi = s.Trip.Route.wifi, usb = s.Trip.Route.usb, wc = s.Trip.Route.wc, isPay = s.Status == "Y", isDay = false,
                payStatus = s.Status == "Y" ? 1 : s.Status == "D" ? 2 : 0, UmajiUUID = s.UmajiUUID, typeId = s.Trip.Route.typeId
            };
            foreach (var t in s.Tickets)
                response.tktDtlList.Add(new ITB_O_0309R_Data
                {
                    isChange = t.IsChange, isSelfBoarding = true, selfBoarding = s.Trip.Route.assignSeat ? "" : "P", seatNo = t.SeatNo,
                    tktKindName = t.KindName, tktPrice = t.Price.ToString(), processFee = t.ProcessFee.ToString(), subsidy = t.Subsidy.ToString()
                });
            return response;
        }

        ITB_O_0312R T0312(Req r)
        {
            var s = MySale(r, Auth(r));
            return new ITB_O_0312R
            {
                isPay = s.Status == "Y", status = s.Status,
                popupMsg = s.Status == "D" ? "付款逾時，訂單已取消，請重新購票" : s.Status == "C" ? "尚未收到付款確認，請稍後再試" : ""
            };
        }

        ITB_O_0313R T0313(Req r)
        {
            if (_seed.Company(r["compId"]) == null)
                throw new ApiError("E058", "查無此業者");
            var (beg, end) = StationLists(r["typeId"], "", "", r["compId"]);
            return new ITB_O_0313R { begList = beg, endList = end };
        }

        ITB_O_0314R T0314(Req r)
        {
            var m = Auth(r);
            var t = MySale(r, m).Tickets.FirstOrDefault(x => x.TktNo == r["tktNo"] && x.Holder == m.Id) ?? throw new ApiError("E059", "查無此車票");
            if (t.Status != "N" && t.Status != "G")
                return new ITB_O_0314R { status = "N", note = t.Status == "E" ? "此車票已使用" : "此車票目前無法驗票" };
            var trip = t.Sale.Trip;
            if (!t.Sale.Trip.Route.assignSeat && r["schNo"] != "")
            {
                var chosen = _seed.Trip(r["schNo"]);
                if (chosen == null || chosen.Route.compId != t.Sale.CompId || !chosen.Route.Serves(t.Sale.BegStnId, t.Sale.EndStnId))
                    return new ITB_O_0314R { status = "N", note = "所選班次不適用此車票" };
                trip = chosen;
            }
            var depart = trip.At(t.Sale.BegStnId);
            if (DateTime.Now < depart.AddMinutes(-60) || DateTime.Now > depart.AddMinutes(30))
                return new ITB_O_0314R { status = "N", note = $"此班次於 {depart:MM/dd HH:mm} 發車，發車前60分鐘起開放驗票" };
            t.Status = "E";
            return new ITB_O_0314R { status = "Y", note = $"驗票成功，座位 {t.SeatNo}，祝您旅途愉快" };
        }

        ITB_O_0316R T0316(Req r)
        {
            var from = ParseTime(r["searchTimeS"]) ?? DateTime.Now;
            var to = ParseTime(r["searchTimeE"]) ?? from.AddHours(1);
            var response = new ITB_O_0316R();
            foreach (var t in _seed.Trips(from, to).Where(t => t.Route.compId == r["compId"] && t.Route.Serves(r["begStnId"], r["endStnId"])).OrderBy(t => t.Start))
            {
                var depart = t.At(r["begStnId"]);
                if (depart < from || depart > to)
                    continue;
                var driver = (t.Route.driver + " ").Split(' ', 2);
                response.list.Add(new ITB_O_0316R_Data { schNo = t.SchNo, lineName = t.Route.lineName, schDate = depart.ToString("yyyy-MM-dd"), schTime = depart.ToString("HH:mm"), driverId = driver[0], driverName = driver[1].Trim(), busId = t.Route.bus });
            }
            return response;
        }
    }
}
