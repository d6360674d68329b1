// Stand-in for the TorlaZa backend's content transactions: activities, operators, terminal guide, messages (02xx) and app/system data (04xx).
using System;
using System.Globalization;
using System.Linq;
using TorlaZa.Models;

namespace TorlaZaApi
{
    sealed partial class Backend
    {
        ITB_O_0201R T0201(Req r)
        {
            var response = new ITB_O_0201R();
            foreach (var g in _seed.activityGroups)
                response.categoryList.Add(new ITB_O_0201R_CategoryDetail
                {
                    name = g.name,
                    list = g.list.Select(a => new ITB_O_0201R_Category { id = a.id, name = a.name, image = a.image }).ToList()
                });
            return response;
        }

        ITB_O_0202R T0202(Req r)
        {
            var activity = _seed.activityGroups.SelectMany(g => g.list).FirstOrDefault(a => a.id == r["id"]) ?? throw new ApiError("E030", "查無此活動");
            var response = new ITB_O_0202R { title = activity.title, content = activity.content, image = activity.image };
            foreach (var company in activity.compIds.Select(_seed.Company).Where(c => c != null))
            {
                var bus = new ITB_O_0202R_Bus { name = company.name, logo = company.logo };
                foreach (var route in _seed.routes.Where(x => x.compId == company.id))
                    bus.routeList.Add(new ITB_O_0202R_Route { begName = _seed.Station(route.stops.First().stn).Full, endName = _seed.Station(route.stops.Last().stn).Full });
                response.busList.Add(bus);
            }
            return response;
        }

        ITB_O_0203R T0203(Req r)
        {
            var response = new ITB_O_0203R();
            foreach (var c in _seed.companies)
                response.list.Add(new ITB_O_0203R_Data { id = c.id, name = c.name, logo = c.logo, type_id = string.Join(",", c.typeIds) });
            return response;
        }

        ITB_O_0204R T0204(Req r)
        {
            var c = _seed.Company(r["id"]) ?? throw new ApiError("E017", "查無此業者");
            var response = new ITB_O_0204R { name = c.name, logo = c.logo, picture = c.picture, tel = c.tel, website = c.website };
            foreach (var t in c.content)
                response.contentList.Add(new ITB_O_0204R_Data { title = t.title, content = t.content });
            foreach (var route in _seed.routes.Where(x => x.compId == c.id))
            {
                var beg = route.stops.First().stn;
                foreach (var stop in route.stops.Skip(1))
                    response.fareList.Add(new ITB_O_0204R_Data
                    {
                        content = $"{route.lineName} {_seed.Station(beg).name} → {_seed.Station(stop.stn).name}："
                            + string.Join("、", _seed.ticketKinds.Select(k => $"{k.name} {KindPrice(route.Fare(beg, stop.stn), k)} 元"))
                    });
            }
            return response;
        }

        ITB_O_0205R T0205(Req r)
        {
            var response = new ITB_O_0205R();
            foreach (var f in _seed.floors)
                response.list.Add(new ITB_O_0205R_Data { id = f.id, title = f.title, icon = f.icon, description = f.description });
            return response;
        }

        ITB_O_0206R T0206(Req r)
        {
            var floor = _seed.floors.FirstOrDefault(f => f.id == r["id"]) ?? throw new ApiError("E031", "查無此樓層");
            return new ITB_O_0206R { title = floor.title, contentList = floor.content.Select(c => new ITB_O_0206R_Data { content = c }).ToList() };
        }

        ITB_O_0207R T0207(Req r) => new ITB_O_0207R { list = _seed.transfers.Select(t => new ITB_O_0207R_Data { name = t.name, logo = t.logo, link = t.link }).ToList() };

        ITB_O_0208R T0208(Req r)
        {
            var m = Auth(r);
            var response = new ITB_O_0208R();
            var rows = Page(m.Messages.OrderByDescending(x => x.Time), r["page"], out bool isEnd);
            foreach (var x in rows)
                response.list.Add(new ITB_O_0208R_Data { id = x.Id, title = x.Title, content = x.Content, time = Fmt(x.Time), category = x.Category, link = x.Link, deepLink = x.DeepLink, activityId = x.ActivityId, isRead = x.Read });
            response.isEnd = isEnd;
            return response;
        }

        ITB_O_0209R T0209(Req r)
        {
            var ids = r.List("ids");
            foreach (var x in Auth(r).Messages.Where(x => ids.Contains(x.Id)))
                x.Read = true;
            return new ITB_O_0209R();
        }

        ITB_O_0210R T0210(Req r)
        {
            var m = Auth(r);
            var response = new ITB_O_0210R();
            var rows = Page(_seed.bulletins.OrderByDescending(b => b.time), r["page"], out bool isEnd);
            foreach (var b in rows)
                response.list.Add(new ITB_O_0210R_Data { id = b.id, title = b.title, content = b.content, time = b.time, isRead = m.ReadBulletins.Contains(b.id) });
            response.isEnd = isEnd;
            return response;
        }

        ITB_O_0211R T0211(Req r)
        {
            var m = Auth(r);
            if (!_seed.bulletins.Any(b => b.id == r["id"]))
                throw new ApiError("E032", "查無此公告");
            m.ReadBulletins.Add(r["id"]);
            return new ITB_O_0211R();
        }

        ITB_O_0315R T0315(Req r) =>
            new ITB_O_0315R { list = _seed.services.Select(s => new ITB_O_0315R_Data { id = s.id, name = s.name, image = s.image, kind = s.kind, link = s.link, note = s.note, category_id = s.category_id }).ToList() };

        /// <summary>Nearby stations of the service type, nearest first, narrowed like 0302 when one end is chosen.</summary>
        ITB_O_0402R T0402(Req r)
        {
            double.TryParse(r["latitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat);
            double.TryParse(r["longitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng);
            var (begList, endList) = StationLists(r["typeId"], r["begStnName"], r["endStnName"], null);
            var names = r["begStnName"] != "" ? endList : r["endStnName"] != "" ? begList : begList.Union(endList).ToList();
            var response = new ITB_O_0402R();
            foreach (var s in _seed.stations.Where(s => names.Contains(s.Full)).Select(s => (s, km: Distance(lat, lng, s.lat, s.lng))).OrderBy(x => x.km))
                response.list.Add(new ITB_O_0402R_Data
                {
                    areaName = s.s.area, stnName = s.s.name,
                    latitude = s.s.lat.ToString(CultureInfo.InvariantCulture), longitude = s.s.lng.ToString(CultureInfo.InvariantCulture),
                    distance = s.km.ToString("0.0", CultureInfo.InvariantCulture)
                });
            return response;
        }

        static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            double rad(double d) => d * Math.PI / 180;
            double a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lng2 - lng1) / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        ITB_O_0401R T0401(Req r) => new ITB_O_0401R();

        ITB_O_0301R T0301(Req r) => new ITB_O_0301R();

        /// <summary>LINE Pay's return to the app. The provider (billing) does not confirm here: the sale stays as it is.</summary>
        ITB_O_0403R T0403(Req r)
        {
            if (r["type"] == "2")
            {
                var shop = _shopSales.FirstOrDefault(s => s.SaleRecNo == r["orderId"]) ?? throw new ApiError("E040", "查無此訂單");
                if (r.Int("amount", -1) != shop.Amount)
                    throw new ApiError("E041", "付款金額不符");
                return new ITB_O_0403R { saleRecNo = shop.SaleRecNo, bnsPoint = shop.Earned.ToString(), typeId = "E01" };
            }
            var sale = _sales.FirstOrDefault(s => s.SaleRecNo == r["orderId"]) ?? throw new ApiError("E040", "查無此訂單");
            if (r.Int("amount", -1) != sale.Amount)
                throw new ApiError("E041", "付款金額不符");
            return new ITB_O_0403R { saleRecNo = sale.SaleRecNo, bnsPoint = sale.Earned.ToString(), typeId = sale.Trip.Route.typeId };
        }

        ITB_O_0404R T0404(Req r) => new ITB_O_0404R { list = _seed.feedbackCategories.Select(c => new ITB_O_0404R_Data { id = c.id, name = c.name }).ToList() };

        ITB_O_0405R T0405(Req r)
        {
            if (!_seed.feedbackCategories.Any(c => c.id == r["categoryId"]))
                throw new ApiError("E033", "請選擇問題類別");
            if (r["description"].Trim() == "")
                throw new ApiError("E034", "請填寫問題描述");
            Journal($"0405 [{r["categoryId"]}] {r["name"]} {r["mobile"]} {r["email"]} {r["deviceModel"]}/{r["deviceOs"]}/{r["deviceVersion"]}: {r["description"]}");
            return new ITB_O_0405R { message = "感謝您的回饋，我們將盡快與您聯繫" };
        }

        ITB_O_0406R T0406(Req r) => new ITB_O_0406R { status = "1", version = _set.appVersion, review = _set.review };

        ITB_O_0407R T0407(Req r) => new ITB_O_0407R { list = _seed.faq.Select(f => new ITB_O_0407R_Data { title = f.title, content = f.content }).ToList() };

        ITB_O_0408R T0408(Req r) =>
            new ITB_O_0408R { list = _seed.companies.Select(c => new ITB_O_0408R_Data { compId = c.id, compName = c.name, compLogo = c.logo, link = $"{_base}contract.do?compId={c.id}" }).ToList() };

        ITB_O_0409R T0409(Req r) =>
            new ITB_O_0409R { list = _seed.banners.Where(b => b.place == r["type"]).Select(b => new ITB_O_0409R_Data { image = b.image, type = b.type, link = b.link, deepLink = b.deepLink }).ToList() };

        ITB_O_0410R T0410(Req r) =>
            new ITB_O_0410R { list = _seed.ads.Select(a => new ITB_O_0410R_Data { id = a.id, category = a.category, image = a.image, type = a.type, link = a.link, deepLink = a.deepLink, activityId = a.activityId }).ToList() };

        ITB_O_0411R T0411(Req r)
        {
            if (!_seed.ads.Any(a => a.id == r["id"]))
                throw new ApiError("E035", "查無此廣告");
            Journal($"0411 {r["category"]} {r["id"]}");
            return new ITB_O_0411R();
        }

        ITB_O_0412R T0412(Req r) => new ITB_O_0412R { status = "1", content = _seed.share.content, link_ios = _seed.share.link_ios, link_android = _seed.share.link_android };
    }
}
