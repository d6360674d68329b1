// Stand-in for the TorlaZa backend's member transactions (01xx) and saved cards (07xx), with the SMS gateway printing its codes on the console.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TorlaZa.Models;

namespace TorlaZaApi
{
    sealed partial class Backend
    {
        static void CheckPhone(string phone)
        {
            if (!Regex.IsMatch(phone ?? "", @"^09\d{8}$"))
                throw new ApiError("S005", "手機號碼格式錯誤");
        }

        static void CheckPassword(string pwd, string pwdCk)
        {
            if (pwd != pwdCk)
                throw new ApiError("S006", "兩次輸入的密碼不一致");
            if (!Regex.IsMatch(pwd ?? "", @"^(?=.*[A-Z])(?=.*[a-z])(?=.*\d)[A-Za-z0-9]{8,12}$"))
                throw new ApiError("S007", "密碼須為8~12碼，包含英文大小寫及數字");
        }

        string Login(Member member)
        {
            member.Token = NewToken();
            return member.Token;
        }

        void SendSms(string phone, string text)
        {
            _lastSms[phone] = text;
            Console.WriteLine($"SMS to {phone}: {text}");
        }

        ITB_O_0101R T0101(Req r)
        {
            var phone = r["phone"];
            CheckPhone(phone);
            CheckPassword(r["pwd"], r["pwdCk"]);
            var member = ByPhone(phone);
            if (member != null && member.Verified && member.Pwd != null)
                throw new ApiError("S042", "此手機號碼已註冊，請直接登入");
            Journal($"0101 {phone} recmd {r["recmdName"]} / {r["recmdNote"]}");
            if (member != null && member.Verified)
            {
                // A member who signed up through a third party sets a password once the phone passes SMS verification (0106).
                member.PendingPwd = r["pwd"];
                return new ITB_O_0101R { message = "請完成手機驗證以設定密碼" };
            }
            member ??= NewMember(phone, r["pwd"], r["email"]);
            member.Pwd = r["pwd"];
            member.Email = r["email"];
            return new ITB_O_0101R { memberToken = Login(member), message = "註冊成功，請完成手機驗證" };
        }

        ITB_O_0102R T0102(Req r)
        {
            CheckPhone(r["phone"]);
            var member = ByPhone(r["phone"]);
            if (member == null)
                throw new ApiError("S001", "此手機號碼尚未註冊");
            if (!member.Verified)
                throw new ApiError("S002", "手機號碼尚未完成驗證");
            if (member.Pwd == null)
                throw new ApiError("S042", "此手機號碼以第三方帳號註冊，請完成會員註冊以設定密碼");
            if (member.Pwd != r["pwd"])
                throw new ApiError("S004", "帳號或密碼錯誤");
            if (member.TempPwd)
            {
                member.TempLoginAt = DateTime.Now;
                throw new ApiError("S003", "您使用臨時密碼登入，請重新設定密碼");
            }
            return new ITB_O_0102R { memberToken = Login(member), auth = "MEMBER" };
        }

        ITB_O_0103R T0103(Req r)
        {
            var phone = r["phone"];
            CheckPhone(phone);
            if (r["openType"] == "" || r["openId"] == "")
                throw new ApiError("S008", "第三方登入資料不完整");
            var member = ByPhone(phone);
            if (member != null && member.Verified)
            {
                // An existing account is bound only once the phone passes SMS verification (0106).
                member.PendingOpenId = (r["openType"], r["openId"]);
                return new ITB_O_0103R { message = "請完成手機驗證以綁定帳號" };
            }
            member ??= NewMember(phone, null, r["email"]);
            if (member.Email == "")
                member.Email = r["email"];
            member.Photo = r["photo"];
            member.OpenIds[r["openType"]] = r["openId"];
            return new ITB_O_0103R { memberToken = Login(member) };
        }

        ITB_O_0104R T0104(Req r)
        {
            var member = _members.FirstOrDefault(m => m.OpenIds.TryGetValue(r["openType"], out var id) && id == r["openId"] && id != "");
            if (member == null)
                throw new ApiError("S001", "此帳號尚未綁定手機，請完成會員資料");
            if (!member.Verified)
                return new ITB_O_0104R { result = "S002", message = "手機號碼尚未完成驗證", Phone = member.Phone };
            return new ITB_O_0104R { memberToken = Login(member), Phone = member.Phone };
        }

        ITB_O_0105R T0105(Req r)
        {
            var phone = r["phone"];
            CheckPhone(phone);
            if (ByPhone(phone) == null)
                throw new ApiError("S001", "此手機號碼尚未註冊");
            if (_sms.TryGetValue(phone, out var last) && last.Sent.AddSeconds(60) > DateTime.Now)
                throw new ApiError("S009", "簡訊發送過於頻繁，請於1分鐘後再試");
            var code = Code(6);
            _sms[phone] = (code, DateTime.Now);
            SendSms(phone, code);
            return new ITB_O_0105R();
        }

        ITB_O_0106R T0106(Req r)
        {
            var member = ByPhone(r["phone"]);
            if (member == null)
                throw new ApiError("S001", "此手機號碼尚未註冊");
            if (!_sms.TryGetValue(member.Phone, out var sms) || sms.Code != r["code"] || sms.Sent.AddMinutes(10) < DateTime.Now)
                throw new ApiError("S010", "驗證碼錯誤或已逾時");
            _sms.Remove(member.Phone);
            if (member.PendingOpenId.Type != null)
            {
                member.OpenIds[member.PendingOpenId.Type] = member.PendingOpenId.Id;
                member.PendingOpenId = default;
            }
            if (member.PendingPwd != null)
            {
                member.Pwd = member.PendingPwd;
                member.PendingPwd = null;
            }
            if (!member.Verified)
            {
                member.Verified = true;
                AddPoints(member, _set.signupBonus, "", "註冊禮", "");
                var welcome = _seed.welcomeMessage;
                Notify(member, welcome.title, welcome.content, welcome.category, welcome.deepLink, welcome.link);
            }
            return new ITB_O_0106R { memberToken = Login(member) };
        }

        ITB_O_0107R T0107(Req r)
        {
            var member = ByPhone(r["phone"]);
            if (member == null || !member.Verified || !string.Equals(member.Email, r["email"], StringComparison.OrdinalIgnoreCase))
                throw new ApiError("S011", "手機號碼與電子信箱不符");
            member.Pwd = Code(8, "abcdefghjkmnpqrstuvwxyz23456789");
            member.TempPwd = true;
            SendSms(member.Phone, member.Pwd);
            return new ITB_O_0107R { message = "臨時密碼已發送至您的手機，請以臨時密碼登入後重設密碼" };
        }

        ITB_O_0108R T0108(Req r)
        {
            var member = ByPhone(r["phone"]);
            if (member == null || !member.TempPwd || member.TempLoginAt.AddMinutes(10) < DateTime.Now)
                throw new ApiError("S012", "請先以臨時密碼登入");
            CheckPassword(r["pwd"], r["pwdCk"]);
            member.Pwd = r["pwd"];
            member.TempPwd = false;
            return new ITB_O_0108R { message = "密碼已重設，請重新登入" };
        }

        ITB_O_0109R T0109(Req r)
        {
            Journal($"0109 {r.Member?.Id} {r["deviceType"]} {r["deviceUUID"]} {r["deviceToken"]}");
            // A device keeps one registration: the member signed in on it (none for a guest) and its token.
            _devices[r["deviceUUID"]] = (r.Member, r["deviceToken"]);
            Console.WriteLine($"Push token of {r.Member?.Phone ?? "a guest"} on {r["deviceUUID"]}: {r["deviceToken"]}");
            return new ITB_O_0109R();
        }

        public string PushToken(string phone) => _devices.Values.LastOrDefault(d => d.Member?.Phone == phone).Token;

        ITB_O_0110R T0110(Req r)
        {
            var m = Auth(r);
            var thisYear = new DateTime(DateTime.Now.Year, 1, 1);
            int expiring = Math.Min(m.Balance, m.Points.Where(p => p.Points > 0 && p.Time < thisYear).Sum(p => p.Points));
            return new ITB_O_0110R
            {
                name = m.Name, sex = m.Sex, account = m.Phone, birthday = m.Birthday, photo = m.Photo, email = m.Email,
                city = m.City, district = m.District, address = m.Address, idKind = m.IdKind, idNum = m.IdNum,
                notice_status = m.NoticeStatus, bnsPoint = m.Balance.ToString(), expiringBnsPoint = expiring.ToString(),
                memLevel = IsVip(m) ? "VIP" : "一般", expiringDate = DateTime.Now.ToString("yyyy/12/31"),
                unReadCount = m.Messages.Count(x => !x.Read)
            };
        }

        ITB_O_0111R T0111(Req r)
        {
            var m = Auth(r);
            if (r["email"] != "" && !Regex.IsMatch(r["email"], @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                throw new ApiError("S013", "電子信箱格式錯誤");
            m.Email = r["email"]; m.Name = r["name"]; m.Sex = r["sex"]; m.Birthday = r["birthday"];
            m.City = r["city"]; m.District = r["district"]; m.Address = r["address"];
            m.IdKind = r["idKind"]; m.IdNum = r["idNum"];
            if (r["photo"] != "")
                m.Photo = r["photo"];
            return new ITB_O_0111R { message = "會員資料已更新" };
        }

        ITB_O_0112R T0112(Req r)
        {
            var m = Auth(r);
            if (m.Pwd != r["oldPwd"])
                throw new ApiError("S014", "舊密碼錯誤");
            CheckPassword(r["newPwd"], r["newPwdCk"]);
            m.Pwd = r["newPwd"];
            m.TempPwd = false;
            return new ITB_O_0112R { message = "密碼已變更" };
        }

        ITB_O_0113R T0113(Req r)
        {
            var m = Auth(r);
            var response = new ITB_O_0113R();
            foreach (var f in m.Favourites)
            {
                var company = _seed.Company(f.CompId);
                response.list.Add(new ITB_O_0113R_Data
                {
                    id = f.Id, compId = f.CompId, compName = company?.name ?? "", compLogo = company?.logo ?? "",
                    begStnName = f.Beg, endStnName = f.End, schTime = f.SchTime, week = f.Week, remind = f.Remind
                });
            }
            return response;
        }

        ITB_O_0114R T0114(Req r)
        {
            if (!Auth(r).Favourites.Any(f => f.Id == r["id"]))
                throw new ApiError("S015", "查無此常用路線");
            return new ITB_O_0114R();
        }

        ITB_O_0115R T0115(Req r)
        {
            var m = Auth(r);
            var beg = _seed.StationByName(r["begStnName"]);
            var end = _seed.StationByName(r["endStnName"]);
            if (beg == null || end == null)
                throw new ApiError("S016", "請選擇起訖站");
            if (r["compId"] != "" && _seed.Company(r["compId"]) == null)
                throw new ApiError("S017", "查無此業者");
            var favourite = m.Favourites.FirstOrDefault(f => f.Id == r["Id"]);
            if (favourite == null)
            {
                if (r["Id"] != "")
                    throw new ApiError("S015", "查無此常用路線");
                favourite = new Favourite { Id = Next("F") };
                m.Favourites.Add(favourite);
            }
            favourite.CompId = r["compId"]; favourite.SchTime = r["schTime"]; favourite.Week = r["week"]; favourite.Remind = r["remind"];
            favourite.Beg = beg.Full; favourite.End = end.Full;
            return new ITB_O_0115R { message = "常用路線已儲存" };
        }

        ITB_O_0116R T0116(Req r)
        {
            var ids = r.List("ids");
            Auth(r).Favourites.RemoveAll(f => ids.Contains(f.Id));
            return new ITB_O_0116R();
        }

        ITB_O_0117R T0117(Req r)
        {
            var m = Auth(r);
            var (from, to) = Window(r);
            var response = new ITB_O_0117R { isEnd = true };
            foreach (var p in m.Points.Where(p => p.Time >= from && p.Time <= to).OrderByDescending(p => p.Time))
                response.list.Add(new ITB_O_0117R_Data { compName = p.CompName, transDesc = p.Desc, payRecNo = p.RecNo, transDateTime = Fmt(p.Time), bonusPoint = p.Points.ToString() });
            return response;
        }

        ITB_O_0118R T0118(Req r)
        {
            var m = Auth(r);
            if (r["notice_status"] != "0" && r["notice_status"] != "1")
                throw new ApiError("S018", "推播設定值錯誤");
            m.NoticeStatus = r["notice_status"];
            return new ITB_O_0118R();
        }

        ITB_O_0121R T0121(Req r) => new ITB_O_0121R { list = _seed.referralSources.ToList() };

        ITB_O_0122R T0122(Req r) => new ITB_O_0122R { bnsPoint = Auth(r).Balance };

        ITB_O_0123R T0123(Req r)
        {
            var m = Auth(r);
            if (r["qrCode"] == "")
                throw new ApiError("S019", "無效的QR Code");
            int companions = Math.Max(0, r.Int("companions"));
            Journal($"0123 {m.Id} {r["qrCode"]} +{companions}");
            return new ITB_O_0123R { popupMsg = $"實聯登記完成（{r["qrCode"]}），本人及同行{companions}人，{DateTime.Now:HH:mm}" };
        }

        /// <summary>Y claimable, N not eligible, F none left, E already claimed.</summary>
        string CouponStatus(Member m, Coupon c)
        {
            if (m.Wallet.Any(w => w.Coupon == c))
                return "E";
            if (_members.Sum(x => x.Wallet.Count(w => w.Coupon == c)) >= c.quota)
                return "F";
            return c.vipOnly && !IsVip(m) ? "N" : "Y";
        }

        ITB_O_0124R T0124(Req r)
        {
            var m = Auth(r);
            var response = new ITB_O_0124R();
            foreach (var c in _seed.coupons)
                response.list.Add(new ITB_O_0124R_Data
                {
                    compId = c.compId, cpnId = c.cpnId, cpnName = c.name, cpnPic = c.pic, cpnDesc = c.desc,
                    availableDateSE = $"{DateTime.Today:yyyy/MM/dd}~{DateTime.Today.AddDays(c.validDays):yyyy/MM/dd}",
                    exchangeDateSE = $"領取後{c.validDays}天內", status = CouponStatus(m, c)
                });
            return response;
        }

        WalletCoupon Grant(Member m, Coupon c)
        {
            var coupon = new WalletCoupon { Sn = Next("CS"), Code = "TZ" + Code(10), Coupon = c, Claimed = DateTime.Now, Expires = DateTime.Today.AddDays(c.validDays + 1).AddMinutes(-1), Status = "A" };
            m.Wallet.Add(coupon);
            return coupon;
        }

        ITB_O_0125R T0125(Req r)
        {
            var m = Auth(r);
            var c = _seed.coupons.FirstOrDefault(x => x.cpnId == r["cpnId"] && x.compId == r["compId"]) ?? throw new ApiError("S020", "查無此優惠券");
            switch (CouponStatus(m, c))
            {
                case "E": throw new ApiError("S021", "您已領取過此優惠券");
                case "F": throw new ApiError("S022", "優惠券已全數領取完畢");
                case "N": throw new ApiError("S023", "此優惠券限VIP會員領取");
            }
            Grant(m, c);
            return new ITB_O_0125R { popupMsg = $"已領取「{c.name}」，請至票券夾查看" };
        }

        ITB_O_0126R T0126(Req r)
        {
            var m = Auth(r);
            var (from, to) = Window(r);
            foreach (var w in m.Wallet.Where(w => w.Status == "A" && w.Expires < DateTime.Now))
                w.Status = "D";
            var mine = m.Wallet.Where(w => w.Coupon.couponType == r["couponType"] && w.Claimed >= from && w.Claimed <= to).OrderByDescending(w => w.Claimed);
            var response = new ITB_O_0126R();
            var rows = Page(mine, r["pageIndex"], out bool isEnd);
            foreach (var w in rows)
                response.list.Add(new ITB_O_0126R_Data { couponSn = w.Sn, couponCode = w.Code, cpnName = w.Coupon.name, cpnPic = w.Coupon.pic, cpnDesc = w.Coupon.desc, exchangeDate = w.Expires.ToString("yyyy/MM/dd"), status = w.Status });
            response.isEnd = isEnd;
            return response;
        }

        ITB_O_0127R T0127(Req r)
        {
            var w = Auth(r).Wallet.FirstOrDefault(x => x.Sn == r["couponSn"]) ?? throw new ApiError("S020", "查無此優惠券");
            if (w.Status == "A" && w.Expires < DateTime.Now)
                w.Status = "D";
            if (w.Status != "A")
                throw new ApiError("S024", w.Status == "E" ? "此優惠券已使用" : "此優惠券已失效");
            w.Status = "E";
            return new ITB_O_0127R { popupMsg = $"「{w.Coupon.name}」兌換成功" };
        }

        ITB_O_0128R T0128(Req r)
        {
            var m = Auth(r);
            var qr = _seed.qrCodes.FirstOrDefault(q => q.code == r["qrCode"]) ?? throw new ApiError("S019", "無效的QR Code");
            if (!m.ScannedCodes.Add(qr.code))
                throw new ApiError("S025", "您已掃描過此QR Code");
            AddPoints(m, qr.points, "", "掃碼活動", qr.code);
            var coupon = _seed.coupons.FirstOrDefault(c => c.cpnId == qr.cpnId);
            if (coupon != null)
                Grant(m, coupon);
            return new ITB_O_0128R { popupMsg = qr.text };
        }

        ITB_O_0129R T0129(Req r)
        {
            Auth(r);
            return new ITB_O_0129R { list = _seed.deleteReasons.Take(10).ToArray() };
        }

        ITB_O_0130R T0130(Req r)
        {
            var m = Auth(r);
            if (_sales.Any(s => s.MemberId == m.Id && s.Tickets.Any(t => t.Holder == m.Id && (t.Status == "N" || t.Status == "S") && s.Depart > DateTime.Now)))
                throw new ApiError("S026", "您尚有未使用的車票，請使用或退票後再刪除帳號");
            Journal($"0130 {m.Id} {string.Join("/", r.List("reason"))}");
            foreach (var trip in _holds.Values)
                foreach (var seat in trip.Where(h => h.Value.MemberId == m.Id).Select(h => h.Key).ToList())
                    trip.Remove(seat);
            _members.Remove(m);
            return new ITB_O_0130R { message = "帳號已刪除" };
        }

        ITB_O_0701R T0701(Req r)
        {
            var response = new ITB_O_0701R();
            foreach (var c in Auth(r).Cards)
                response.list.Add(new ITB_O_0701R_Data { bankNo = c.BankNo, cardToken = c.Token, cardName = c.Name, cardNumber = c.Number, cardType = c.Type, cardStatus = c.Status });
            return response;
        }

        ITB_O_0702R T0702(Req r) => new ITB_O_0702R { cardAuthUrl = $"{_base}Card/Index?m={Auth(r).Token}" };

        ITB_O_0703R T0703(Req r)
        {
            if (Auth(r).Cards.RemoveAll(c => c.Token == r["cardToken"]) == 0)
                throw new ApiError("S027", "查無此信用卡");
            return new ITB_O_0703R();
        }

        ITB_O_0704R T0704(Req r)
        {
            var card = Auth(r).Cards.FirstOrDefault(c => c.Token == r["cardToken"]) ?? throw new ApiError("S027", "查無此信用卡");
            card.Status = r["cardStatus"];
            return new ITB_O_0704R();
        }

        /// <summary>The card issuer's binding page posts here (Card/Success); the number is kept masked.</summary>
        public string BindCard(string token, string number, string name)
        {
            var m = ByToken(token);
            number = new string((number ?? "").Where(char.IsDigit).ToArray());
            if (m == null || number.Length < 14 || number.Length > 19)
                return null;
            string type = number.StartsWith("4") ? "1" : number.StartsWith("5") ? "2" : number.StartsWith("35") ? "3" : "4";
            m.Cards.Add(new Card { Token = NewToken(), BankNo = "8" + number.Substring(1, 2), Name = string.IsNullOrEmpty(name) ? "信用卡" : name, Number = "**** **** **** " + number.Substring(number.Length - 4), Type = type, Status = "1" });
            return m.Cards.Last().Number;
        }
    }
}
