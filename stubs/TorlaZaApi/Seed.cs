// Stand-in for the TorlaZa backend's master data: the shape of seed.json, and the timetable, fares and seat layouts computed from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TorlaZaApi
{
    sealed class Seed
    {
        public SeedSettings settings;
        public List<Company> companies;
        public List<Service> services;
        public List<Station> stations;
        public List<Kind> ticketKinds;
        public List<CarType> carTypes;
        public List<Route> routes;
        public List<ActivityGroup> activityGroups;
        public List<Banner> banners;
        public List<Ad> ads;
        public List<Bulletin> bulletins;
        public WelcomeMessage welcomeMessage;
        public List<Floor> floors;
        public List<Transfer> transfers;
        public List<Category> categories;
        public List<Store> stores;
        public List<Product> products;
        public List<Coupon> coupons;
        public List<QrCode> qrCodes;
        public List<Faq> faq;
        public List<string> referralSources;
        public List<string> deleteReasons;
        public List<IdName> feedbackCategories;
        public ShareText share;
        public List<SeedMember> members;
        public List<SeedBooking> bookings;

        public Company Company(string id) => companies.FirstOrDefault(c => c.id == id);
        public Station Station(string id) => stations.FirstOrDefault(s => s.id == id);
        public Kind Kind(string id) => ticketKinds.FirstOrDefault(k => k.id == id);
        public Store Store(string id) => stores.FirstOrDefault(s => s.id == id);
        public Product Product(string id) => products.FirstOrDefault(p => p.id == id);

        /// <summary>Finds a station by the name the app sends: "Area&amp;Station", the same with "&amp;" and "/" stripped, or the bare name.</summary>
        public Station StationByName(string name)
        {
            var n = Strip(name);
            return n == "" ? null : stations.FirstOrDefault(s => Strip(s.area + s.name) == n || s.name == n);
        }

        public static string Strip(string name) => (name ?? "").Replace("&", "").Replace("/", "").Trim();

        /// <summary>schNo = line name + start time yyMMddHHmm, e.g. 18192412130600.</summary>
        public Trip Trip(string schNo)
        {
            if (string.IsNullOrEmpty(schNo) || schNo.Length <= 10)
                return null;
            var route = routes.FirstOrDefault(r => r.lineName == schNo.Substring(0, schNo.Length - 10));
            if (route == null || !DateTime.TryParseExact(schNo.Substring(schNo.Length - 10), "yyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var start))
                return null;
            return route.times.Contains(start.ToString("HH:mm")) ? new Trip(route, start) : null;
        }

        /// <summary>Every departure of the routes that leaves from somewhere on the given days.</summary>
        public IEnumerable<Trip> Trips(DateTime first, DateTime last) =>
            from route in routes
            from day in Enumerable.Range(-1, (last.Date - first.Date).Days + 2).Select(d => first.Date.AddDays(d))
            from time in route.times
            select new Trip(route, day + TimeSpan.Parse(time, CultureInfo.InvariantCulture));
    }

    sealed class SeedSettings
    {
        public string appVersion, review;
        public int signupBonus, earnPer, vipSpend, holdMinutes, bookDays, closeMinutes, tktLimit, pageSize;
        public int payMinutes = 20;
        public double pointCutRate, refundFeeRate;
    }

    sealed class Company
    {
        public string id, name, logo, picture, tel, website;
        public List<string> typeIds;
        public List<TitledText> content;
    }

    sealed class TitledText { public string title, content; }
    sealed class IdName { public string id, name; }
    sealed class Service { public string id, name, image, kind, link, note, category_id; }
    sealed class Station { public string id, area, name, note; public double lat, lng; public string Full => area + "&" + name; }
    sealed class Kind { public string id, name, note; public double rate; }

    sealed class CarType
    {
        public string id, pattern;
        public int rows;
        public List<string> reserved;

        /// <summary>The seat grid: columns 1-5 from the pattern (S seat, _ aisle), seats numbered across the rows.</summary>
        public IEnumerable<(int col, int row, string seatNo)> Grid()
        {
            int no = 0;
            for (int row = 1; row <= rows; row++)
                for (int col = 1; col <= pattern.Length; col++)
                    yield return (col, row, pattern[col - 1] == 'S' ? (++no).ToString() : "");
        }

        public IEnumerable<string> Seats() => Grid().Where(g => g.seatNo != "").Select(g => g.seatNo);
    }

    sealed class Stop { public string stn; public int min, fare; }

    sealed class Route
    {
        public string id, compId, lineName, typeId, carType, note, driver, bus;
        public bool assignSeat, wifi, usb, wc;
        public int subsidy, processFee;
        public List<Stop> stops;
        public List<string> times;

        public int Index(string stnId) => stops.FindIndex(s => s.stn == stnId);
        public bool Serves(string begId, string endId) => Index(begId) >= 0 && Index(endId) > Index(begId);
        public int Fare(string begId, string endId) => stops[Index(endId)].fare - stops[Index(begId)].fare;
    }

    sealed class Trip
    {
        public readonly Route Route;
        public readonly DateTime Start;
        public Trip(Route route, DateTime start) { Route = route; Start = start; }
        public string SchNo => Route.lineName + Start.ToString("yyMMddHHmm");
        public DateTime At(string stnId) => Start.AddMinutes(Route.stops[Route.Index(stnId)].min);
    }

    sealed class ActivityGroup { public string name; public List<Activity> list; }
    sealed class Activity { public string id, name, image, title, content; public List<string> compIds; }
    sealed class Banner { public string place, image, type, link, deepLink; }
    sealed class Ad { public string id, category, image, type, link, deepLink, activityId; }
    sealed class Bulletin { public string id, title, content, time; }
    sealed class WelcomeMessage { public string title, content, category, deepLink, link; }
    sealed class Floor { public string id, title, icon, description; public List<string> content; }
    sealed class Transfer { public string name, logo, link; }
    sealed class Category { public string id, name, icon, color; public List<string> banners; }
    sealed class Store { public string id, name, image, description; public int shipping_fee, free_shipping; }

    sealed class Product
    {
        public string id, storeId, categoryId, title, image, type, pay_category;
        public string brand, made, content, storage_method, storage_expiration;
        public int price, promo_price, reward_point, reward_price;
        public bool recommended;
        public List<TitledText> info;
        public List<ProductDetail> detail;

        /// <summary>The cash price of one piece by pay_category: 1 price, 2 price added to the points, 3 promotion.</summary>
        public int Cash => pay_category == "2" ? reward_price : pay_category == "3" ? promo_price : price;
        public int Points => pay_category == "2" ? reward_point : 0;
    }

    sealed class ProductDetail { public string id, style, size, pickup_location = "", return_location = ""; public int inventory; }

    sealed class Coupon
    {
        public string compId, cpnId, name, pic, desc, couponType;
        public int quota, validDays;
        public bool vipOnly;
    }

    sealed class QrCode { public string code, cpnId, text; public int points; }
    sealed class Faq { public string title, content; }
    sealed class ShareText { public string content, link_ios, link_android; }

    sealed class SeedMember
    {
        public string phone, pwd, email, name, sex, birthday, city, district, address;
        public int points;
    }

    /// <summary>A member's booking bought and paid before the start; days count from the day the stand-in starts.</summary>
    sealed class SeedBooking
    {
        public string phone, lineName, time, beg, end, payType, paidTime;
        public int day, paidDay;
        public List<SeedTicket> tickets;
    }

    /// <summary>One ticket of a seeded booking: N valid, E used.</summary>
    sealed class SeedTicket { public string kind, seat, status = "N"; }
}
