// Stand-in for the TorlaZa backend's gift shop (08xx) and shop purchase records (0602-0604): catalogue, cart, checkout, orders, cancel and return.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaZa.Models;

namespace TorlaZaApi
{
    /// <summary>0801's category; the app's ITB_O_0801R_Data reads an Application resource when built, so the list is sent in this shape.</summary>
    sealed class ShopCategory { public string id { get; set; } public string name { get; set; } public string icon { get; set; } public string color { get; set; } }

    sealed class ShopCategories : ITB_O_0000R { public List<ShopCategory> list { get; set; } = new List<ShopCategory>(); }

    sealed partial class Backend
    {
        Product ProductOf(string id) => _seed.Product(id) ?? throw new ApiError("E070", "查無此商品");

        int Stock(ProductDetail d) => _inventory[d.id];

        int ShippingFee(Store store, int amount) => store.shipping_fee > 0 && (store.free_shipping == 0 || amount < store.free_shipping) ? store.shipping_fee : 0;

        IEnumerable<Order> Orders(Member m) => _shopSales.Where(s => s.MemberId == m.Id).SelectMany(s => s.Orders);

        Order MyOrder(Member m, string id) => Orders(m).FirstOrDefault(o => o.Id == id) ?? throw new ApiError("E071", "查無此訂單");

        Order MyOrder(Member m, string compId, string saleRecNo) =>
            Orders(m).FirstOrDefault(o => o.Sale.SaleRecNo == saleRecNo && (compId == "" || o.StoreId == compId)) ?? throw new ApiError("E071", "查無此訂單");

        static string DeliveryName(Store store) => store.shipping_fee > 0 ? "宅配" : "電子憑證";

        ShopCategories T0801(Req r) =>
            new ShopCategories { list = _seed.categories.Select(c => new ShopCategory { id = c.id, name = c.name, icon = c.icon, color = c.color }).ToList() };

        ITB_O_0802R T0802(Req r)
        {
            var category = _seed.categories.FirstOrDefault(c => c.id == r["categoryId"]) ?? throw new ApiError("E072", "查無此分類");
            return new ITB_O_0802R { list = category.banners.Select((b, i) => new ITB_O_0802R_Data { id = $"{category.id}-{i + 1}", image = b }).ToList() };
        }

        ITB_O_0803R T0803(Req r)
        {
            var response = new ITB_O_0803R();
            var rows = Page(_seed.products.Where(p => p.categoryId == r["categoryId"]), r["page"], out bool isEnd);
            foreach (var p in rows)
                response.list.Add(new ITB_O_0803R_Data { id = p.id, title = p.title, image = p.image, pay_category = p.pay_category, price = p.price.ToString(), reward_point = p.reward_point.ToString(), reward_price = p.reward_price.ToString(), promo_price = p.promo_price.ToString() });
            response.isEnd = isEnd;
            return response;
        }

        ITB_O_0804R T0804(Req r)
        {
            var p = ProductOf(r["id"]);
            var store = _seed.Store(p.storeId);
            return new ITB_O_0804R
            {
                id = p.id, title = p.title, serial = p.id, company_id = store.id, company_name = store.name, company_image = store.image, type = p.type,
                imageList = new List<string> { p.image }, pay_category = p.pay_category, price = p.price.ToString(), promo_price = p.promo_price.ToString(),
                reward_point = p.reward_point.ToString(), reward_price = p.reward_price.ToString(), shipping_fee = store.shipping_fee, free_shipping = store.free_shipping,
                infoList = p.info.Select(i => new ITB_O_0804R_Info { title = i.title, content = i.content }).ToList(),
                name = p.title, brand = p.brand, made = p.made, content = p.content, storage_method = p.storage_method, storage_expiration = p.storage_expiration,
                vendor_name = store.name, shipping_status = DeliveryName(store),
                detail = p.detail.Select(d => new ITB_O_0804R_Detail { id = d.id, style = d.style, size = d.size, pickup_location = d.pickup_location, return_location = d.return_location, inventory = Stock(d).ToString() }).ToList()
            };
        }

        ITB_O_0805R T0805(Req r)
        {
            var m = Auth(r);
            var response = new ITB_O_0805R { bnsPoint = m.Balance, isInvoice = true };
            foreach (var group in m.Cart.GroupBy(l => _seed.Product(l.ProductId).storeId))
            {
                var store = _seed.Store(group.Key);
                var company = new ITB_O_0805R_Company { id = store.id, name = store.name, image = store.image, free_shipping = store.free_shipping };
                foreach (var line in group)
                {
                    var p = _seed.Product(line.ProductId);
                    var d = p.detail.First(x => x.id == line.DetailId);
                    company.detail.Add(new ITB_O_0805R_Detail
                    {
                        shopCartId = line.Id, id = d.id, type = p.type, style = d.style, size = d.size, pickup_location = d.pickup_location, return_location = d.return_location, inventory = Stock(d), product_id = p.id, product_title = p.title,
                        product_image = p.image, pay_category = p.pay_category, price = p.price.ToString(), reward_point = p.reward_point.ToString(),
                        reward_price = p.reward_price.ToString(), promo_price = p.promo_price.ToString(), pay_mode = p.pay_category, pickup_time = line.PickupTime,
                        return_time = line.ReturnTime, shipping_status = store.shipping_fee > 0 ? "1" : "0", qty = line.Qty, CompID = store.id,
                        detail = p.detail.Select(x => new ITB_O_0805R_Option { id = x.id, style = x.style, size = x.size, inventory = Stock(x).ToString() }).ToList()
                    });
                    company.amount += p.Cash * line.Qty;
                    response.totalAmountPoint += p.Points * line.Qty;
                }
                company.shipping_fee = ShippingFee(store, company.amount);
                response.totalAmount += company.amount;
                response.totalShippingFee += company.shipping_fee;
                response.companyList.Add(company);
            }
            return response;
        }

        ITB_O_0806R T0806(Req r)
        {
            var m = Auth(r);
            int qty = r.Int("qty");
            var line = r["shopCartId"] == "" ? null : m.Cart.FirstOrDefault(l => l.Id == r["shopCartId"]) ?? throw new ApiError("E073", "購物車無此商品");
            var p = ProductOf(line?.ProductId ?? r["productId"]);
            var d = p.detail.FirstOrDefault(x => x.id == (r["detailId"] != "" ? r["detailId"] : line?.DetailId)) ?? throw new ApiError("E074", "請選擇商品規格");
            if (line == null)
            {
                if (qty <= 0)
                    throw new ApiError("E075", "請選擇數量");
                line = m.Cart.FirstOrDefault(l => l.DetailId == d.id && l.PickupTime == r["pickupTime"] && l.ReturnTime == r["returnTime"]);
                qty += line?.Qty ?? 0;
            }
            if (qty <= 0)
            {
                m.Cart.Remove(line);
                return new ITB_O_0806R();
            }
            if (qty > Stock(d))
                throw new ApiError("E076", $"庫存不足，目前剩餘 {Stock(d)} 件");
            if (line == null)
                m.Cart.Add(line = new CartLine { Id = Next("C"), ProductId = p.id, DetailId = d.id, Type = r["type"], PickupTime = r["pickupTime"], ReturnTime = r["returnTime"] });
            line.DetailId = d.id;
            line.Qty = qty;
            return new ITB_O_0806R { message = "已加入購物車" };
        }

        ITB_O_0807R T0807(Req r)
        {
            if (Auth(r).Cart.RemoveAll(l => l.Id == r["shopCartId"]) == 0)
                throw new ApiError("E073", "購物車無此商品");
            return new ITB_O_0807R();
        }

        ITB_O_0808R T0808(Req r)
        {
            var m = Auth(r);
            if (m.Cart.Count == 0)
                throw new ApiError("E077", "購物車沒有商品");
            var lines = m.Cart.Select(l => (Line: l, Product: _seed.Product(l.ProductId), Detail: _seed.Product(l.ProductId).detail.First(d => d.id == l.DetailId))).ToList();
            var short_ = lines.FirstOrDefault(x => x.Line.Qty > Stock(x.Detail));
            if (short_.Line != null)
                throw new ApiError("E076", $"「{short_.Product.title}」庫存不足");
            if (lines.Any(x => _seed.Store(x.Product.storeId).shipping_fee > 0) && (r["recipient"].Trim() == "" || r["recipientTel"].Trim() == "" || r["recipientAddress"].Trim() == ""))
                throw new ApiError("E078", "請填寫收件人姓名、電話與地址");
            int points = lines.Sum(x => x.Product.Points * x.Line.Qty);
            if (points > m.Balance)
                throw new ApiError("E079", "轉運幣不足");
            var sale = new ShopSale
            {
                SaleRecNo = Next("E"), MemberId = m.Id, PayType = r["payType"], CardToken = r["cardToken"], InvoiceType = r["invoiceType"], Recipient = r["recipient"],
                RecipientAddress = $"{r["recipientCity"]}{r["recipientArea"]}{r["recipientAddress"]}", RecipientTel = r["recipientTel"], RecipientMail = r["recipientMail"]
            };
            var extra = r.Items("extraInfo");
            foreach (var group in lines.GroupBy(x => x.Product.storeId))
            {
                var info = extra.FirstOrDefault(e => e["companyId"] == group.Key);
                var order = new Order { Sale = sale, Id = Next("O"), StoreId = group.Key, Memo = info?["memo"] ?? "", ShippingTime = info?["shippingTime"] ?? "" };
                foreach (var x in group)
                    order.Lines.Add(new OrderLine { Product = x.Product, Detail = x.Detail, Qty = x.Line.Qty, Amount = x.Product.Cash * x.Line.Qty, AmountPoint = x.Product.Points * x.Line.Qty, PickupTime = x.Line.PickupTime, ReturnTime = x.Line.ReturnTime });
                order.Shipping = ShippingFee(_seed.Store(group.Key), order.Amount);
                order.SetStatus("0");
                sale.Orders.Add(order);
            }
            var (payResult, payMessage, url) = Payment(m, sale.SaleRecNo, sale.Amount, sale.PayType, sale.CardToken, "E01");
            foreach (var x in lines)
                _inventory[x.Detail.id] -= x.Line.Qty;
            AddPoints(m, -points, "轉運商城", "商品兌換", sale.SaleRecNo);
            m.Cart.Clear();
            _shopSales.Add(sale);
            if (sale.Amount == 0)
                Complete(sale);
            return new ITB_O_0808R { payType = sale.PayType, payResult = payResult, payResultMsg = payMessage, paymentUrl = url, otpUrl = "", saleRecNo = sale.SaleRecNo, bnsPoint = (sale.Amount / _set.earnPer).ToString(), typeId = "E01" };
        }

        ITB_O_0809R T0809(Req r)
        {
            var m = Auth(r);
            var sale = _shopSales.FirstOrDefault(s => s.SaleRecNo == r["saleRecNo"] && s.MemberId == m.Id) ?? throw new ApiError("E071", "查無此訂單");
            if (sale.PayStatus != 0)
                throw new ApiError("E057", sale.PayStatus == 1 ? "此訂單已付款" : "此訂單已逾期，請重新下單");
            var (payResult, payMessage, url) = Payment(m, sale.SaleRecNo, sale.Amount, r["payType"], r["cardToken"], "E01");
            sale.PayType = r["payType"];
            sale.CardToken = r["cardToken"];
            return new ITB_O_0809R { payType = sale.PayType, payResult = payResult, payResultMsg = payMessage, paymentUrl = url, otpUrl = "", saleRecNo = sale.SaleRecNo, typeId = "E01" };
        }

        /// <summary>Payment confirmed: points earned, an invoice number issued; e-vouchers are delivered at once.</summary>
        void Complete(ShopSale sale)
        {
            sale.PayStatus = 1;
            sale.PaidAt = DateTime.Now;
            sale.Earned = sale.Amount / _set.earnPer;
            foreach (var order in sale.Orders.Where(o => _seed.Store(o.StoreId).shipping_fee == 0))
                order.SetStatus("4");
            var m = ById(sale.MemberId);
            if (m == null)
                return;
            AddPoints(m, sale.Earned, "轉運商城", "購物回饋", sale.SaleRecNo);
            Notify(m, "訂單付款成功", $"商城訂單 {sale.SaleRecNo} 已完成付款，共 {sale.Orders.Sum(o => o.Lines.Sum(l => l.Qty))} 件商品。", "3", "4");
        }

        /// <summary>The stores ship a paid sale's orders still in processing: status 2 with a tracking number. False when none was waiting.</summary>
        public bool Ship(string saleRecNo)
        {
            var orders = _shopSales.Where(s => s.SaleRecNo == saleRecNo && s.PayStatus == 1).SelectMany(s => s.Orders).Where(o => o.Status == "0").ToList();
            foreach (var o in orders)
            {
                o.TrackingNo = Next("T");
                o.SetStatus("2");
            }
            return orders.Count > 0;
        }

        /// <summary>Cancels an order: stock and redeemed points go back.</summary>
        void Cancel(Order order)
        {
            order.SetStatus("1");
            foreach (var line in order.Lines)
                _inventory[line.Detail.id] += line.Qty;
            var m = ById(order.Sale.MemberId);
            if (m != null)
                AddPoints(m, order.AmountPoint, "轉運商城", "取消訂單退還", order.Id);
        }

        ITB_O_0810R T0810(Req r)
        {
            var m = Auth(r);
            var sale = _shopSales.FirstOrDefault(s => s.SaleRecNo == r["saleRecNo"] && s.MemberId == m.Id) ?? throw new ApiError("E071", "查無此訂單");
            var response = new ITB_O_0810R
            {
                payStatus = sale.PayStatus, bnsPoint = m.Balance.ToString(),
                totalAmount = sale.Orders.Sum(o => o.Amount), totalAmountPoint = sale.AmountPoint, totalDelivery = sale.Orders.Sum(o => o.Shipping)
            };
            foreach (var l in sale.Orders.SelectMany(o => o.Lines))
                response.list.Add(new ITB_O_0810R_Detail { id = l.Detail.id, type = l.Product.type, style = l.Detail.style, size = l.Detail.size, product_title = l.Product.title, product_image = l.Product.image, qty = l.Qty, amount = l.Amount, amount_point = l.AmountPoint, pay_category = l.Product.pay_category, pickup_time = l.PickupTime, return_time = l.ReturnTime });
            return response;
        }

        ITB_O_0811R T0811(Req r)
        {
            var m = Auth(r);
            var response = new ITB_O_0811R();
            var rows = Page(Orders(m).OrderByDescending(o => o.Sale.Created), r["page"], out bool isEnd);
            foreach (var o in rows)
            {
                var store = _seed.Store(o.StoreId);
                response.list.Add(new ITB_O_0811R_Detail
                {
                    sale_rec_no = o.Sale.SaleRecNo, id = o.Id, time = Fmt(o.Sale.Created), company_id = store.id, company_name = store.name, company_image = store.image,
                    total_amount = o.Amount + o.Shipping, total_point = o.AmountPoint, delivery_amount = o.Shipping, pay_type = o.Sale.PayType, status = o.Status,
                    pay_status = o.Sale.PayStatus.ToString(), detail_count = o.Lines.Sum(l => l.Qty), status_history = new Dictionary<string, string>(o.History)
                });
            }
            response.isEnd = isEnd;
            return response;
        }

        ITB_O_0812R T0812(Req r)
        {
            var o = MyOrder(Auth(r), r["orderId"]);
            var store = _seed.Store(o.StoreId);
            bool refunded = o.Sale.PayStatus == 1 && (o.Status == "1" || o.Status == "7");
            return new ITB_O_0812R
            {
                sale_rec_no = o.Sale.SaleRecNo, id = o.Id, billId = o.Sale.PayStatus == 1 ? BillId(o.Sale) : "", time = Fmt(o.Sale.Created), company_id = store.id,
                company_name = store.name, company_image = store.image, total_amount = o.Amount + o.Shipping, total_point = o.AmountPoint, refund_total = refunded ? o.Amount + o.Shipping : 0,
                delivery_amount = o.Shipping, pay_type = o.Sale.PayType, delivery_name = DeliveryName(store), delivery_no = o.TrackingNo != "" ? o.TrackingNo : o.Status == "4" && store.shipping_fee == 0 ? o.Id : "",
                delivery_link = o.TrackingNo == "" ? "" : $"{_base}track.do?no={o.TrackingNo}", status = o.Status, recipient = o.Sale.Recipient, recipient_address = o.Sale.RecipientAddress, recipient_tel = o.Sale.RecipientTel,
                recipient_mail = o.Sale.RecipientMail, detail_count = o.Lines.Sum(l => l.Qty), status_history = new Dictionary<string, string>(o.History),
                list = o.Lines.Select(l => new ITB_O_0812R_Detail { id = l.Detail.id, type = l.Product.type, style = l.Detail.style, size = l.Detail.size, product_title = l.Product.title, product_image = l.Product.image, qty = l.Qty, amount = l.Amount, amount_point = l.AmountPoint, pay_category = l.Product.pay_category, pickup_time = l.PickupTime, return_time = l.ReturnTime }).ToList()
            };
        }

        static string BillId(ShopSale sale) => "TZ" + sale.SaleRecNo.Substring(sale.SaleRecNo.Length - 8);

        ITB_O_0813R T0813(Req r) =>
            new ITB_O_0813R { list = _seed.products.Where(p => p.recommended).Select(p => new ITB_O_0813R_Detail { id = p.id, title = p.title, image = p.image, pay_category = p.pay_category, price = p.price, reward_point = p.reward_point, reward_price = p.reward_price, promo_price = p.promo_price }).ToList() };

        ITB_O_0814R T0814(Req r)
        {
            var store = _seed.Store(r["companyId"]) ?? throw new ApiError("E080", "查無此商店");
            var response = new ITB_O_0814R { id = store.id, name = store.name, image = store.image, description = store.description, shipping_fee = store.shipping_fee > 0 ? store.shipping_fee.ToString() : "", shipping_free = store.shipping_fee > 0 ? store.free_shipping.ToString() : "" };
            var rows = Page(_seed.products.Where(p => p.storeId == store.id), r["page"], out bool isEnd);
            foreach (var p in rows)
                response.list.Add(new ITB_O_0814R_Detail { id = p.id, title = p.title, image = p.image, pay_category = p.pay_category, price = p.price, reward_point = p.reward_point, reward_price = p.reward_price, promo_price = p.promo_price });
            response.isEnd = isEnd;
            return response;
        }

        ITB_O_0815R T0815(Req r)
        {
            var m = Auth(r);
            var o = MyOrder(m, r["orderId"]);
            if (r["type"] == "2")
            {
                if (o.Status != "0")
                    throw new ApiError("E081", "訂單已出貨，無法取消");
                Cancel(o);
                var paid = o.Sale.PayStatus == 1;
                Notify(m, "訂單已取消", $"商城訂單 {o.Id} 已取消{(paid ? $"，款項 {o.Amount + o.Shipping} 元將退回原付款方式" : "")}。");
                return new ITB_O_0815R { refundResult = "Y", refundResultMsg = paid ? "款項將於7-14個工作天退回原付款方式" : "訂單已取消" };
            }
            if (o.Status != "2" && o.Status != "3" && o.Status != "4")
                throw new ApiError("E082", "此訂單目前無法申請退貨");
            o.SetStatus("5");
            return new ITB_O_0815R { refundResult = "Y", refundResultMsg = "退貨申請已送出，將有專人與您聯繫" };
        }

        ITB_O_0816R T0816(Req r)
        {
            var response = new ITB_O_0816R();
            var rows = Page(_seed.products.Where(p => p.pay_category == "2"), r["page"], out bool isEnd);
            foreach (var p in rows)
                response.list.Add(new ITB_O_0816R_Data { id = p.id, title = p.title, image = p.image, pay_category = p.pay_category, price = p.price.ToString(), reward_point = p.reward_point.ToString(), reward_price = p.reward_price.ToString(), promo_price = p.promo_price.ToString() });
            response.isEnd = isEnd;
            return response;
        }

        ITB_O_0602R T0602(Req r)
        {
            var m = Auth(r);
            var (from, to) = Window(r);
            var response = new ITB_O_0602R();
            var rows = Page(Orders(m).Where(o => o.Sale.Created >= from && o.Sale.Created <= to).OrderByDescending(o => o.Sale.Created), r["pageIndex"], out bool isEnd);
            foreach (var o in rows)
            {
                var store = _seed.Store(o.StoreId);
                response.list.Add(new ITB_O_0602R_Data
                {
                    id = o.Id, compId = store.id, compName = store.name, compLogo = store.image, custName = o.Sale.Recipient, saleRecNo = o.Sale.SaleRecNo,
                    totCount = o.Lines.Sum(l => l.Qty).ToString(), totPrice = (o.Amount + o.Shipping).ToString(), totPoint = o.AmountPoint.ToString(),
                    saleTime = Fmt(o.Sale.Created), payType = o.Sale.PayType, status = o.Status
                });
            }
            response.isEnd = isEnd;
            return response;
        }

        ITB_O_0603R T0603(Req r)
        {
            var o = MyOrder(Auth(r), r["compId"], r["saleRecNo"]);
            var store = _seed.Store(o.StoreId);
            return new ITB_O_0603R
            {
                compId = store.id, compName = store.name, compLogo = store.image, custName = o.Sale.Recipient, saleRecNo = o.Sale.SaleRecNo,
                totCount = o.Lines.Sum(l => l.Qty).ToString(), totPrice = (o.Amount + o.Shipping).ToString(), totPoint = o.AmountPoint.ToString(), saleTime = Fmt(o.Sale.Created),
                payType = o.Sale.PayType, status = o.Status, billId = o.Sale.PayStatus == 1 ? BillId(o.Sale) : "", phoneNum = o.Sale.RecipientTel, email = o.Sale.RecipientMail,
                delivery_amount = o.Shipping.ToString(), delivery_name = DeliveryName(store), delivery_no = "", recipient = o.Sale.Recipient,
                recipient_address = o.Sale.RecipientAddress, recipient_tel = o.Sale.RecipientTel, recipient_mail = o.Sale.RecipientMail,
                list = o.Lines.Select(l => new ITB_O_0603R_Data { qty = l.Qty, amount = l.Amount, amount_point = l.AmountPoint, id = l.Detail.id, type = l.Product.type, style = l.Detail.style, size = l.Detail.size, product_title = l.Product.title, product_image = l.Product.image, pay_category = l.Product.pay_category, pickup_time = l.PickupTime, return_time = l.ReturnTime }).ToList()
            };
        }

        ITB_O_0604R T0604(Req r)
        {
            var o = MyOrder(Auth(r), r["compId"], r["saleRecNo"]);
            if (o.Sale.PayStatus != 1)
                throw new ApiError("E083", "訂單尚未付款，無消費憑證");
            var response = new ITB_O_0604R
            {
                saleTime = Fmt(o.Sale.PaidAt), billId = BillId(o.Sale), billDate = o.Sale.PaidAt.ToString("yyyy/MM/dd"),
                note = o.Sale.InvoiceType == "" ? "電子發票" : $"電子發票（類型 {o.Sale.InvoiceType}）"
            };
            foreach (var l in o.Lines)
                response.productList.Add(new ITB_O_0604R_Data { productName = l.Product.title, ecCost = l.Product.Cash.ToString(), count = l.Qty.ToString(), amount = l.Amount.ToString(), pNote = string.Join("/", new[] { l.Detail.style, l.Detail.size }.Where(x => x != "")) });
            if (o.Shipping > 0)
                response.productList.Add(new ITB_O_0604R_Data { productName = "運費", ecCost = o.Shipping.ToString(), count = "1", amount = o.Shipping.ToString(), pNote = "" });
            return response;
        }
    }
}
