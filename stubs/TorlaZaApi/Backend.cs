// Stand-in for the TorlaZa backend's state and transaction dispatch: members, sessions, seats, sales, orders and points kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using TorlaZa.Models;

namespace TorlaZaApi
{
    sealed class Member
    {
        public string Id, Phone, Pwd, PendingPwd, Email = "", Name = "", Sex = "", Birthday = "", Photo = "";
        public string City = "", District = "", Address = "", IdKind = "0", IdNum = "", NoticeStatus = "1";
        public string Token = "";
        public bool Verified, TempPwd;
        public DateTime TempLoginAt, Created = DateTime.Now;
        public Dictionary<string, string> OpenIds = new Dictionary<string, string>();
        public (string Type, string Id) PendingOpenId;
        public List<Ledger> Points = new List<Ledger>();
        public List<Favourite> Favourites = new List<Favourite>();
        public List<Card> Cards = new List<Card>();
        public List<Message> Messages = new List<Message>();
        public HashSet<string> ReadBulletins = new HashSet<string>();
        public List<CartLine> Cart = new List<CartLine>();
        public List<WalletCoupon> Wallet = new List<WalletCoupon>();
        public HashSet<string> ScannedCodes = new HashSet<string>();

        public int Balance => Points.Sum(p => p.Points);
    }

    sealed class Ledger { public DateTime Time; public string CompName, Desc, RecNo; public int Points; }
    sealed class Favourite { public string Id, CompId, SchTime, Beg, End, Week, Remind; }
    sealed class Card { public string Token, BankNo, Name, Number, Type, Status; }
    sealed class Message { public string Id, Title, Content, Category, Link, DeepLink, ActivityId; public DateTime Time; public bool Read; }
    sealed class WalletCoupon { public string Sn, Code; public Coupon Coupon; public DateTime Claimed, Expires; public string Status; }
    sealed class Hold { public string MemberId, KindId; public DateTime Expires; }

    sealed class Sale
    {
        public string SaleRecNo, MemberId, CompId, SchNo, BegStnId, EndStnId, PayType = "", CardToken = "", Status = "C", UmajiUUID = "", InvoiceType = "";
        public DateTime Created = DateTime.Now, PaidAt;
        public Trip Trip;
        public int Redeem, Amount, Earned;
        public Ticket Replaces;
        public List<Ticket> Tickets = new List<Ticket>();
        public DateTime Depart => Trip.At(BegStnId);
        public int Total => Tickets.Sum(t => t.Net);
    }

    sealed class Ticket
    {
        public Sale Sale;
        public string TktNo, KindId, KindName, SeatNo, Status = "C", Holder, Sharer = "", ShareCode = "";
        public int Price, ProcessFee, Subsidy, RefundFee;
        public bool IsChange;
        public DateTime RefundedAt;
        public HashSet<string> ShareViewers = new HashSet<string>();
        public int Net => Price + ProcessFee - Subsidy;
    }

    sealed class CartLine { public string Id, ProductId, DetailId, Type, PickupTime = "", ReturnTime = ""; public int Qty; }

    sealed class ShopSale
    {
        public string SaleRecNo, MemberId, PayType = "", CardToken = "", Recipient, RecipientAddress, RecipientTel, RecipientMail, InvoiceType = "";
        public int PayStatus, Earned;
        public DateTime Created = DateTime.Now, PaidAt;
        public List<Order> Orders = new List<Order>();
        public int Amount => Orders.Sum(o => o.Amount + o.Shipping);
        public int AmountPoint => Orders.Sum(o => o.AmountPoint);
    }

    sealed class Order
    {
        public ShopSale Sale;
        public string Id, StoreId, Status = "0", Memo = "", ShippingTime = "", TrackingNo = "";
        public int Shipping;
        public Dictionary<string, string> History = new Dictionary<string, string>();
        public List<OrderLine> Lines = new List<OrderLine>();
        public int Amount => Lines.Sum(l => l.Amount);
        public int AmountPoint => Lines.Sum(l => l.AmountPoint);

        public void SetStatus(string status)
        {
            Status = status;
            History[status] = Backend.Fmt(DateTime.Now);
        }
    }

    sealed class OrderLine { public Product Product; public ProductDetail Detail; public int Qty, Amount, AmountPoint; public string PickupTime, ReturnTime; }

    sealed partial class Backend
    {
        const string TokenMessage = "登入資訊(token)已失效或帳號已在其他裝置登入，請重新登入";

        readonly Seed _seed;
        readonly string _base;
        readonly SeedSettings _set;
        readonly Dictionary<string, Func<Req, object>> _handlers = new Dictionary<string, Func<Req, object>>();
        readonly Random _random = new Random();
        readonly List<Member> _members = new List<Member>();
        readonly Dictionary<string, (string Code, DateTime Sent)> _sms = new Dictionary<string, (string, DateTime)>();
        readonly Dictionary<string, string> _lastSms = new Dictionary<string, string>();
        readonly Dictionary<string, (Member Member, string Token)> _devices = new Dictionary<string, (Member, string)>();
        readonly Dictionary<string, Dictionary<string, Hold>> _holds = new Dictionary<string, Dictionary<string, Hold>>();
        readonly List<Sale> _sales = new List<Sale>();
        readonly List<ShopSale> _shopSales = new List<ShopSale>();
        readonly Dictionary<string, int> _inventory = new Dictionary<string, int>();
        readonly List<string> _journal = new List<string>();
        int _seq;

        public Backend(string seedJson, string baseUrl)
        {
            _base = baseUrl;
            _seed = JsonConvert.DeserializeObject<Seed>(seedJson.Replace("{base}", baseUrl));
            _set = _seed.settings;
            foreach (var detail in _seed.products.SelectMany(p => p.detail))
                _inventory[detail.id] = detail.inventory;
            foreach (var m in _seed.members)
            {
                var member = NewMember(m.phone, m.pwd, m.email);
                member.Verified = true;
                member.Name = m.name; member.Sex = m.sex; member.Birthday = m.birthday;
                member.City = m.city; member.District = m.district; member.Address = m.address;
                AddPoints(member, m.points, "", "開卡禮", "");
            }
            foreach (var b in _seed.bookings)
                Booked(b);
            foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where(m => Regex.IsMatch(m.Name, @"^T\d{4}$")))
                _handlers["ITB_O_" + method.Name.Substring(1)] = method.CreateDelegate<Func<Req, object>>(this);
        }

        /// <summary>Answers one decrypted transaction. The caller holds the lock on this object.</summary>
        public object Handle(Req r, string sessionToken)
        {
            r.Member = ByToken(r["memberToken"]);
            r.Session = r.Member ?? ByToken(sessionToken);
            Expire();
            try
            {
                if (!_handlers.TryGetValue(r.Txid, out var handler))
                    throw new ApiError("999", "不支援的交易 " + r.Txid);
                var response = handler(r);
                if (response is ITB_O_0000R rb && rb.result == "")
                    rb.result = "0";
                return response;
            }
            catch (Exception e)
            {
                var type = typeof(ITB_O_0000R).Assembly.GetType("TorlaZa.Models." + r.Txid + "R") ?? typeof(ITB_O_0000R);
                var response = (ITB_O_0000R)Activator.CreateInstance(type);
                response.result = e is ApiError api ? api.Code : "998";
                response.message = e.Message;
                return response;
            }
        }

        public string LastSmsCode(string phone) => _lastSms.TryGetValue(phone ?? "", out var text) ? text : null;

        /// <summary>Marks a ticket sale or a shop sale paid, as the payment provider's confirmation would.</summary>
        public bool MarkPaid(string saleRecNo)
        {
            Expire();
            var sale = _sales.FirstOrDefault(s => s.SaleRecNo == saleRecNo);
            if (sale != null && sale.Status == "C")
            {
                Complete(sale);
                return true;
            }
            var shop = _shopSales.FirstOrDefault(s => s.SaleRecNo == saleRecNo);
            if (shop != null && shop.PayStatus == 0)
            {
                Complete(shop);
                return true;
            }
            return false;
        }

        Member ByToken(string token) => string.IsNullOrEmpty(token) ? null : _members.FirstOrDefault(m => m.Token == token);
        Member ById(string id) => _members.FirstOrDefault(m => m.Id == id);
        Member ByPhone(string phone) => _members.FirstOrDefault(m => m.Phone == phone);

        static Member Auth(Req r) => r.Member ?? throw new ApiError("904", TokenMessage);

        Member NewMember(string phone, string pwd, string email)
        {
            var member = new Member { Id = "M" + (_members.Count + 1).ToString("D5"), Phone = phone, Pwd = pwd, Email = email ?? "" };
            _members.Add(member);
            return member;
        }

        static string NewToken() => Guid.NewGuid().ToString("N");

        string Next(string prefix) => prefix + DateTime.Now.ToString("yyMMdd") + (++_seq).ToString("D4");

        string Code(int length, string alphabet = "0123456789") =>
            new string(Enumerable.Range(0, length).Select(_ => alphabet[_random.Next(alphabet.Length)]).ToArray());

        public static string Fmt(DateTime time) => time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

        static DateTime? ParseTime(string text)
        {
            string[] formats = { "yyyy-MM-dd HH:mm", "yyyy/MM/dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy/MM/dd HH:mm:ss", "yyyy-MM-dd", "yyyy/MM/dd" };
            return DateTime.TryParseExact((text ?? "").Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time) ? time : (DateTime?)null;
        }

        /// <summary>The window of a history query; a blank end is the end of that day, a blank start is open.</summary>
        static (DateTime From, DateTime To) Window(Req r)
        {
            var from = ParseTime(r["searchTimeS"]) ?? DateTime.MinValue;
            var to = ParseTime(r["searchTimeE"]) ?? DateTime.MaxValue;
            return (from, to == DateTime.MaxValue ? to : to.AddMinutes(1).AddTicks(-1));
        }

        /// <summary>One page (1-based) of a list and whether it is the last.</summary>
        List<T> Page<T>(IEnumerable<T> items, string page, out bool isEnd)
        {
            int index = Math.Max(1, int.TryParse(page, out int p) ? p : 1);
            var all = items.ToList();
            isEnd = index * _set.pageSize >= all.Count;
            return all.Skip((index - 1) * _set.pageSize).Take(_set.pageSize).ToList();
        }

        void AddPoints(Member member, int points, string compName, string desc, string recNo)
        {
            if (points != 0)
                member.Points.Add(new Ledger { Time = DateTime.Now, CompName = compName ?? "", Desc = desc, RecNo = recNo ?? "", Points = points });
        }

        void Notify(Member member, string title, string content, string category = "1", string deepLink = "", string link = "")
        {
            if (member != null)
                member.Messages.Add(new Message { Id = Next("N"), Title = title, Content = content, Category = category, DeepLink = deepLink, Link = link, ActivityId = "", Time = DateTime.Now });
        }

        int Spend(Member member) =>
            _sales.Where(s => s.MemberId == member.Id && s.Status == "Y").Sum(s => s.Amount)
            + _shopSales.Where(s => s.MemberId == member.Id && s.PayStatus == 1).Sum(s => s.Amount);

        bool IsVip(Member member) => Spend(member) >= _set.vipSpend;

        /// <summary>Drops lapsed seat holds and fails sales left unpaid past the payment window.</summary>
        void Expire()
        {
            var now = DateTime.Now;
            foreach (var trip in _holds.Values)
                foreach (var seat in trip.Where(h => h.Value.Expires <= now).Select(h => h.Key).ToList())
                    trip.Remove(seat);
            foreach (var sale in _sales.Where(s => s.Status == "C" && s.Created.AddMinutes(_set.payMinutes) <= now))
            {
                sale.Status = "D";
                var member = ById(sale.MemberId);
                if (member != null)
                {
                    AddPoints(member, sale.Redeem, _seed.Company(sale.CompId)?.name, "訂單取消退還轉運幣", sale.SaleRecNo);
                    Notify(member, "購票失敗", $"訂單 {sale.SaleRecNo} 逾時未完成付款，已取消。");
                }
            }
            foreach (var shop in _shopSales.Where(s => s.PayStatus == 0 && s.Created.AddMinutes(_set.payMinutes) <= now))
            {
                shop.PayStatus = 2;
                foreach (var order in shop.Orders)
                    Cancel(order);
            }
        }

        /// <summary>Feedback, check-ins, ad taps and push registrations, kept as they arrive.</summary>
        void Journal(string entry) => _journal.Add(DateTime.Now.ToString("s") + " " + entry);
    }
}
