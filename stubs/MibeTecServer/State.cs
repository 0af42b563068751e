// Stands in for the facility's web API, which can't be had: the in-memory state of the one facility,
// seeded from facility.json, and the rules behind every call ServerProxy makes (shared/SERVER.md).
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using ELMEREN.MibeTec.Models;

namespace MibeTecServer
{
    public class Account
    {
        public Guid Id = Guid.NewGuid();
        public int Number;
        public DateTime Created;
        public string EmailAddress, Password, FirstName, LastName, PostalCode = "", Phone = "";
        public bool Subscribed, Reloaded;
        public Birthday Birthday = new Birthday();
        public List<string> Tokens = new List<string>();
        public PaymentSourceCreditCardInfo Card;
        public decimal Loaded;
        public List<MibeTecExpiringBalanceReponse> Lots = new List<MibeTecExpiringBalanceReponse>();
        public MibeTecBalanceCustomerStatus Status = MibeTecBalanceCustomerStatus.Active;
        public List<TransactionDetail> Transactions = new List<TransactionDetail>();
        public List<PurchaseDetail> Purchases = new List<PurchaseDetail>();
        public List<BuddyInfo> Buddies = new List<BuddyInfo>();
        public HashSet<int> Read = new HashSet<int>();
        public List<Points> Points = new List<Points>();
    }

    public class Points
    {
        public int Program, Reservation;
        public RewardTransaction Entry;
    }

    /// <summary>
    /// A promo code or reward applied to a hold or reload order (a PromoCodeCustomers entry).
    /// </summary>
    public class Applied
    {
        public int Id;
        public Promo Promo;
        public RewardProgram Program;
    }

    public class Reservation
    {
        public int Id, Players;
        public Account Owner;
        public Course Course;
        public DateTime Time, Expires;
        /// <summary>Pending, Released, Expired, Complete or Cancelled.</summary>
        public string Status = "Pending", Notes;
        public decimal Price, Paid;
        public bool ByBalance;
        public List<StartTime> StartTimes;
        public List<Applied> Promos = new List<Applied>();
        public List<AddOnProduct> Products;
    }

    public class Order
    {
        public int Id;
        public Account Owner;
        public ReloadAmount Amount;
        public bool Complete;
        public List<Applied> Promos = new List<Applied>();
    }

    public class Device
    {
        public int Id;
        public string DeviceId, PushMessageToken, Manufacturer, Model, OSVersion;
        public Guid CustomerId;
    }

    /// <summary>
    /// One facility's state. Calls come in one at a time (Program locks on this object).
    /// </summary>
    public class State
    {
        readonly Seed seed;
        readonly List<Account> accounts = new List<Account>();
        readonly List<Reservation> reservations = new List<Reservation>();
        readonly List<Order> orders = new List<Order>();
        readonly List<Message> messages;
        readonly Dictionary<int, Account> cards = new Dictionary<int, Account>();
        readonly List<string> feedback = new List<string>(), resetRequests = new List<string>();
        byte[] assets;
        int lastId = 1000;

        public State(Seed seed)
        {
            this.seed = seed;
            messages = seed.Messages.OrderBy(m => m.Id).ToList();
            HoldTime = TimeSpan.FromMinutes(seed.HoldMinutes);
        }

        public Guid FacilityGuid { get { return seed.Guid; } }
        public TimeSpan HoldTime { get; set; }
        public List<Device> Devices { get; } = new List<Device>();
        public List<string> Feedback { get { return feedback; } }

        /// <summary>
        /// Adds a facility message (unread for everyone) while the server runs.
        /// </summary>
        public Message AddMessage(string title, string description)
        {
            lock (this)
            {
                var message = new Message { Id = messages.Count == 0 ? 1 : messages.Max(m => m.Id) + 1, Title = title, Description = description };
                messages.Add(message);
                return message;
            }
        }

        static DateTime Now { get { return DateTime.Now; } }
        int NextId() { return ++lastId; }
        public static ResponseBase Fail(Error e) { return new ResponseBase { Error = e }; }
        static Error Invalid(string field, string message) { return Error.GetValidationError(new[] { new ValidationResult(message, new[] { field }) }); }
        static string Money(decimal amount) { return amount.ToString("c", CultureInfo.GetCultureInfo("en-US")); }
        static bool Same(string a, string b) { return string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase); }
        static bool EmailOk(string email) { return Regex.IsMatch(email ?? "", @"^\s*[^@\s]+@[^@\s]+\.[^@\s]+\s*$"); }
        static IEnumerable<T> Newest<T>(List<T> list, int max) { return Enumerable.Reverse(list).Take(max > 0 ? max : int.MaxValue); }

        /// <summary>
        /// Every attribute on the object, then its own Validate where it is an IValidatableObject
        /// (the date checks, SaveCreditCardRequest's card checks, which also set its Type).
        /// </summary>
        public static Error Check(object request)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(request, new ValidationContext(request), results, true);
            return results.Count > 0 ? Error.GetValidationError(results) : null;
        }

        public Error Authenticate(RequestBase request, out Account account)
        {
            account = accounts.Find(a => a.Id == request.CustomerID && a.Tokens.Contains(request.AuthentificationToken));
            if (string.IsNullOrEmpty(request.AuthentificationToken))
            {
                return Error.CustomerNotAuthenticated;
            }
            return account == null ? Error.InvalidAuthentificationToken : null;
        }

        // Accounts

        Account ByEmail(string email) { return accounts.Find(a => Same(a.EmailAddress, email)); }

        LoginResponse SignIn(Account a)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
            a.Tokens.Add(token);
            return new LoginResponse { CustomerGuid = a.Id, AuthentificationToken = token };
        }

        public ResponseBase Login(LoginRequest q, Account _)
        {
            var a = ByEmail(q.EmailAddress);
            return a != null && a.Password == q.Password ? SignIn(a) : Fail(Error.AuthenticationError);
        }

        public ResponseBase CreateAccount(CreateAccountRequest q, Account _)
        {
            if (!EmailOk(q.EmailAddress)) return Fail(Error.InvalidEmailAddress);
            if (ByEmail(q.EmailAddress) != null) return Fail(Error.CustomerAlreadyExists);
            var a = new Account { Number = accounts.Count + 1, Created = Now, EmailAddress = q.EmailAddress.Trim(), Password = q.Password, FirstName = q.FirstName, LastName = q.LastName };
            accounts.Add(a);
            foreach (var p in seed.RewardPrograms.Where(p => p.WelcomePoints > 0))
            {
                AddPoints(a, p.Id, 0, p.WelcomePoints, "Welcome bonus");
            }
            return SignIn(a);
        }

        /// <summary>
        /// No mail goes out from here: the request is recorded and the password stays.
        /// </summary>
        public ResponseBase ResetPassword(ResetCustomerPasswordRequest q, Account _)
        {
            var a = ByEmail(q.EmailAddress);
            if (a == null) return Fail(Error.NoSuchCustomer);
            resetRequests.Add(a.EmailAddress);
            return new ResetCustomerPasswordResponse();
        }

        public ResponseBase GetCustomerInfo(GetCustomerInfoRequest q, Account a)
        {
            return new CustomerInfoResponse
            {
                Customer = new CustomerInfo { EmailAddress = a.EmailAddress, FirstName = a.FirstName, LastName = a.LastName, PostalCode = a.PostalCode, Subscribed = a.Subscribed, Phone = a.Phone, Birthday = a.Birthday, PaymentSource = CardSource(a) }
            };
        }

        public ResponseBase UpdateCustomer(UpdateCustomerRequest q, Account a)
        {
            var c = q.Customer;
            if (c == null || string.IsNullOrWhiteSpace(c.FirstName) || string.IsNullOrWhiteSpace(c.LastName)) return Fail(Invalid("Customer", "First and Last Name Required"));
            if (!EmailOk(c.EmailAddress)) return Fail(Error.InvalidEmailAddress);
            var other = ByEmail(c.EmailAddress);
            if (other != null && other != a) return Fail(Error.CustomerAlreadyExists);
            a.EmailAddress = c.EmailAddress.Trim();
            a.FirstName = c.FirstName;
            a.LastName = c.LastName;
            a.PostalCode = c.PostalCode ?? "";
            a.Phone = c.Phone ?? "";
            a.Subscribed = c.Subscribed;
            a.Birthday = c.Birthday ?? a.Birthday;
            return new ResponseBase();
        }

        public ResponseBase UpdateCustomerPassword(UpdateCustomerPasswordRequest q, Account a)
        {
            if (a.Password != q.CurrentPassword) return Fail(Error.InvalidPassword);
            a.Password = q.NewPassword;
            return new ResponseBase();
        }

        // Buddies

        BuddyListResponse Buddies(Account a) { return new BuddyListResponse { Buddies = a.Buddies.ToList() }; }

        public ResponseBase GetBuddyList(BuddyListRequest q, Account a) { return Buddies(a); }

        public ResponseBase AddBuddy(AddBuddyRequest q, Account a)
        {
            var b = q.BuddyInfo;
            var e = b == null ? Error.ValidationError : Check(b) ?? (EmailOk(b.EmailAddress) ? null : Error.InvalidEmailAddress);
            if (e != null) return Fail(e);
            a.Buddies.Add(new BuddyInfo { Id = NextId(), FirstName = b.FirstName, LastName = b.LastName ?? "", EmailAddress = b.EmailAddress.Trim(), NickName = b.NickName ?? "" });
            return Buddies(a);
        }

        public ResponseBase UpdateBuddyNickName(UpdateBuddyNicknameRequest q, Account a)
        {
            var b = a.Buddies.Find(x => x.Id == q.Id);
            if (b == null) return Fail(Error.NoSuchBuddy);
            b.NickName = q.NickName ?? "";
            return Buddies(a);
        }

        public ResponseBase DeleteBuddy(DeleteBuddyRequest q, Account a)
        {
            return a.Buddies.RemoveAll(x => x.Id == q.Id) > 0 ? Buddies(a) : Fail(Error.NoSuchBuddy);
        }

        // Wallet: Loaded never expires and can be given; bonuses sit in lots that lapse.

        IEnumerable<MibeTecExpiringBalanceReponse> Lots(Account a) { return a.Lots.Where(l => l.ExpirationDate > Now && l.Balance > 0); }

        MibeTecBalances Balances(Account a)
        {
            var expiring = Lots(a).Sum(l => l.Balance);
            return new MibeTecBalances { TotalBalance = a.Loaded + expiring, ExpiringBalance = expiring, LoadedBalance = a.Loaded, AvailableToGiftBalance = a.Loaded };
        }

        void Credit(Account a, decimal amount, bool expires)
        {
            if (amount <= 0) return;
            if (expires) a.Lots.Add(new MibeTecExpiringBalanceReponse { ExpirationDate = Now.Date.AddDays(seed.BonusExpiresDays), Balance = amount });
            else a.Loaded += amount;
        }

        /// <summary>
        /// The lots that expire first are spent first, then the loaded balance.
        /// </summary>
        void Debit(Account a, decimal amount)
        {
            foreach (var lot in Lots(a).OrderBy(l => l.ExpirationDate).ToList())
            {
                var take = Math.Min(lot.Balance, amount);
                lot.Balance -= take;
                amount -= take;
            }
            a.Loaded -= amount;
        }

        static Error WalletError(Account a, bool reload)
        {
            switch (a.Status)
            {
                case MibeTecBalanceCustomerStatus.Closed: return Error.CustomerClosed;
                case MibeTecBalanceCustomerStatus.Suspended: return Error.CustomerSuspended;
                case MibeTecBalanceCustomerStatus.PendingClosed: return reload ? Error.CustomerPendingClosed : null;
                default: return null;
            }
        }

        static void Record(Account a, string type, decimal amount, decimal tip, string description, string notes = "", string buddy = null, string message = null)
        {
            a.Transactions.Add(new TransactionDetail { Amount = amount, TipAmount = tip, TransactionDate = Now, Type = type, Description = description ?? "", Notes = notes ?? "", GiftBuddy = buddy, GiftMessage = message });
        }

        decimal Incentive(decimal amount) { return amount > 0 ? Math.Round(amount * seed.GiftIncentivePercent / 100, 2) : 0; }

        public ResponseBase GetMibeTecBalance(GetMibeTecBalanceRequest q, Account a)
        {
            return new MibeTecBalanceResponse { Status = a.Status, Balances = Balances(a) };
        }

        public ResponseBase GetExpiringBalances(GetMibeTecExpiringBalanceRequest q, Account a)
        {
            return new MibeTecExpringBalancesResponse
            {
                Balances = Lots(a).GroupBy(l => l.ExpirationDate).OrderBy(g => g.Key).Select(g => new MibeTecExpiringBalanceReponse { ExpirationDate = g.Key, Balance = g.Sum(l => l.Balance) }).ToList()
            };
        }

        public ResponseBase GetTransactions(GetTransactionsRequest q, Account a)
        {
            return new TransactionInfoResponse { Transactions = Newest(a.Transactions, q.MaxCount).ToList() };
        }

        public ResponseBase GetPurchases(GetPurchasesRequest q, Account a)
        {
            return new PurchaseInfoResponse { Purchases = Newest(a.Purchases, q.MaxCount).ToList() };
        }

        public ResponseBase Payment(PaymentRequest q, Account a)
        {
            if (q.Amount < 0 || q.TipAmount < 0 || q.Amount + q.TipAmount <= 0) return Fail(Invalid("Amount", "Enter an amount to pay"));
            var e = WalletError(a, false) ?? (q.Amount + q.TipAmount > Balances(a).TotalBalance ? Error.InsufficientBalance : null);
            if (e != null) return Fail(e);
            Debit(a, q.Amount + q.TipAmount);
            var id = NextId();
            Record(a, q.Amount == 0 ? "Tip" : "Payment", q.Amount, q.TipAmount, seed.Facility.Name, q.Notes);
            a.Purchases.Add(new PurchaseDetail { Id = id, Amount = q.Amount, TipAmount = q.TipAmount, TransactionDate = Now, Notes = q.Notes ?? "" });
            return new PaymentConfirmationResponse { MibeTecDebitId = id, Status = a.Status, Balances = Balances(a) };
        }

        public ResponseBase GetGiftIncentiveAmount(GetGiftIncentiveRequest q, Account _)
        {
            return new MibeTecGiftIncentiveResponse { Amount = q.Amount + Incentive(q.Amount) };
        }

        /// <summary>
        /// The gift leaves the sender's loaded balance and reaches the account with the buddy's
        /// email: the gift as loaded balance, the incentive as an expiring lot.
        /// </summary>
        public ResponseBase Gift(GiveGiftRequest q, Account a)
        {
            if (q.Amount <= 0) return Fail(Invalid("Amount", "Enter an amount to give"));
            var b = a.Buddies.Find(x => x.Id == q.BuddyId);
            var to = b == null ? null : ByEmail(b.EmailAddress);
            var e = b == null ? Error.NoSuchBuddy : WalletError(a, false) ?? (q.Amount > Balances(a).AvailableToGiftBalance ? Error.InsufficientBalance : to == null ? Error.NoSuchCustomer : null);
            if (e != null) return Fail(e);
            var incentive = Incentive(q.Amount);
            a.Loaded -= q.Amount;
            Credit(to, q.Amount, false);
            Credit(to, incentive, true);
            Record(a, "Gift Sent", q.Amount, 0, "", "", (b.FirstName + " " + b.LastName).Trim(), q.Message);
            Record(to, "Gift Received", q.Amount + incentive, 0, incentive > 0 ? Money(incentive) + " bonus included" : "", "", (a.FirstName + " " + a.LastName).Trim(), q.Message);
            b.LastUsedDate = Now;
            b.TotalUsedCount++;
            return new GiftCashConfirmationResponse { GolfTransferId = NextId(), Balances = Balances(a), IncentiveAmount = incentive };
        }

        // Cards: one per customer; a new one replaces the old one, whose id is then unknown.

        static PaymentSourceCreditCard CardSource(Account a) { return a.Card == null ? null : new PaymentSourceCreditCard { SourceInfo = a.Card }; }
        static bool Expired(PaymentSourceCreditCardInfo card) { return new DateTime(card.ExpYear, card.ExpMonth, 1).AddMonths(1) <= Now; }

        Error CardError(Account a, PaymentSourceCreditCard source)
        {
            Account owner;
            if (source?.SourceInfo == null) return Error.CreditCardRequired;
            if (!cards.TryGetValue(source.SourceInfo.Id, out owner)) return Error.NoSuchCreditCard;
            if (owner != a) return Error.CreditCardNotForThisCustomer;
            return Expired(a.Card) ? Error.CardExpired : null;
        }

        public ResponseBase SaveCreditCard(SaveCreditCardRequest q, Account a)
        {
            if (!seed.AcceptedCards.HasFlag(q.Type)) return Fail(Error.InvalidCardType);
            if (a.Card != null) cards.Remove(a.Card.Id);
            var n = q.Number;
            a.Card = new PaymentSourceCreditCardInfo
            {
                Id = NextId(), MaskedFirstLastFour = n.Substring(0, 4) + new string('*', n.Length - 8) + n.Substring(n.Length - 4),
                FirstName = q.FirstName, LastName = q.LastName, Type = q.Type, ExpMonth = q.ExpMonth, ExpYear = q.ExpYear, PostalCode = q.PostalCode
            };
            cards[a.Card.Id] = a;
            return new SaveCreditCardResponse { CreditCardInfo = CardSource(a) };
        }

        public ResponseBase GetReloadPaymentOptions(GetReloadPaymentOptionsRequest q, Account a)
        {
            return new ReloadPaymentSourcesResponse { PaymentSources = a.Card == null ? new List<PaymentSource>() : new List<PaymentSource> { CardSource(a) } };
        }

        // Reloads

        static decimal Discount(Promo p, decimal of) { return Math.Min(of, Math.Round(of * p.Percent / 100, 2) + p.Amount); }

        List<PromoCodeData> Codes(bool reload)
        {
            return seed.PromoCodes.Where(p => p.Reload == reload).Select(p => new PromoCodeData { Id = p.Id, IsDisplayable = p.IsDisplayable, Code = p.Code, Name = p.Name, Description = p.Description }).ToList();
        }

        static List<PromoCodeCustomerData> Customers(List<Applied> applied)
        {
            return applied.Select(x => new PromoCodeCustomerData { Id = x.Id, PromoCodeRewardProgramId = x.Program?.Id, PromoCodeCode = x.Promo.Code, PromoCodeDescription = x.Promo.Description }).ToList();
        }

        public ResponseBase GetReloadInfo(GetReloadInfoRequest q, Account _)
        {
            return new ReloadInfoResponse { Description = seed.ReloadDescription, InitialBonusAmount = seed.InitialBonusAmount, InitialBonusExpires = seed.InitialBonusExpires, ReloadAmounts = seed.ReloadAmounts };
        }

        Error NewOrder(Account a, ReloadAmount amount, out Order order)
        {
            order = null;
            var offered = amount == null ? null : seed.ReloadAmounts.Find(x => x.ProductId == amount.ProductId && x.Price == amount.Price && x.Amount == amount.Amount);
            var e = offered == null ? Error.InvalidReloadAmount : WalletError(a, true);
            if (e == null) orders.Add(order = new Order { Id = NextId(), Owner = a, Amount = offered });
            return e;
        }

        Error FindOrder(int id, Account a, out Order order)
        {
            order = orders.Find(o => o.Id == id);
            return order == null ? Error.OrderNotFound : order.Owner != a ? Error.OrderNotForCustomer : order.Complete ? Error.OrderNotPending : null;
        }

        /// <summary>
        /// The charge is ReloadAmount plus the promo TotalAmounts (discounts, negative); the new
        /// balance adds the reload's Amount, the first-reload bonus and promo credit.
        /// </summary>
        PendingReloadOrderResponse OrderInfo(Order o)
        {
            var promos = o.Promos.Select(x => new PromoCodeAdjustment { DisplayName = x.Promo.Name, PromoCodeCode = x.Promo.Code, TotalAmount = -Discount(x.Promo, o.Amount.Price), MibeTecBonusAmount = x.Promo.Bonus }).ToList();
            var initial = o.Owner.Reloaded ? 0 : seed.InitialBonusAmount;
            return new PendingReloadOrderResponse
            {
                OrderId = o.Id, ReloadAmount = o.Amount.Price, ReloadBonus = o.Amount.Amount - o.Amount.Price, InitialBonusAmount = initial,
                NewBalance = Balances(o.Owner).TotalBalance + o.Amount.Amount + initial + promos.Sum(p => p.MibeTecBonusAmount),
                PaymentSource = CardSource(o.Owner), AdjustmentsByDisplayGroup = new List<AdjustmentData>(), AdjustmentsByPromoCode = promos,
                PromoCodeCustomers = Customers(o.Promos), PromoCodes = Codes(true)
            };
        }

        ResponseBase Complete(Order o, PaymentSourceCreditCard card)
        {
            var a = o.Owner;
            var e = WalletError(a, true) ?? CardError(a, card);
            if (e != null) return Fail(e);
            var info = OrderInfo(o);
            // No card processor is contacted in this stub: the card is only checked by CardError
            // (saved, owned by this customer, not expired), and the charge exists only as the text
            // of the Reload transaction. The live facility service would take the payment from the
            // card.
            var charge = info.ReloadAmount + info.AdjustmentsByPromoCode.Sum(p => p.TotalAmount);
            var bonus = info.AdjustmentsByPromoCode.Sum(p => p.MibeTecBonusAmount);
            Credit(a, info.ReloadAmount, false);
            Credit(a, info.ReloadBonus, o.Amount.Expires);
            Credit(a, info.InitialBonusAmount, seed.InitialBonusExpires);
            Credit(a, bonus, true);
            Record(a, "Reload", info.ReloadAmount + info.ReloadBonus + info.InitialBonusAmount + bonus, 0, Money(charge) + " charged to " + a.Card.MaskedFirstLastFour);
            o.Complete = true;
            a.Reloaded = true;
            return new ReloadConfirmationResponse { Balances = Balances(a) };
        }

        public ResponseBase BuildReloadOrder(BuildReloadOrderRequest q, Account a)
        {
            Order o;
            return NewOrder(a, q.Amount, out o) is Error e ? Fail(e) : OrderInfo(o);
        }

        public ResponseBase AddReloadPromo(AddReloadPromoRequest q, Account a)
        {
            Order o;
            var p = seed.PromoCodes.Find(x => x.Reload && Same(x.Code, q.PromoCode));
            var e = FindOrder(q.OrderId, a, out o) ?? (p == null ? Error.InvalidPromoCode : o.Promos.Count > 0 ? Error.AddPromoCodeError : null);
            if (e != null) return Fail(e);
            o.Promos.Add(new Applied { Id = NextId(), Promo = p });
            return OrderInfo(o);
        }

        public ResponseBase RemoveReloadPromo(RemoveReloadPromoRequest q, Account a)
        {
            Order o;
            var e = FindOrder(q.OrderId, a, out o) ?? (o.Promos.RemoveAll(x => x.Id == q.PromoCodeCustomerId) == 0 ? Error.AddPromoCodeError : null);
            return e != null ? Fail(e) : OrderInfo(o);
        }

        public ResponseBase CheckoutReloadOrder(CheckoutReloadRequest q, Account a)
        {
            Order o;
            return FindOrder(q.OrderId, a, out o) is Error e ? Fail(e) : Complete(o, q.CreditCardPaymentSource);
        }

        public ResponseBase ReloadCreditCard(ReloadCreditCardRequest q, Account a)
        {
            Order o;
            return NewOrder(a, q.Amount, out o) is Error e ? Fail(e) : Complete(o, q.CreditCardPaymentSource);
        }

        // Reward points

        void AddPoints(Account a, int program, int reservation, int amount, string description)
        {
            a.Points.Add(new Points { Program = program, Reservation = reservation, Entry = new RewardTransaction { TransactionDate = Now, Amount = amount, Description = description } });
        }

        static int PointBalance(Account a, int program) { return a.Points.Where(p => p.Program == program).Sum(p => p.Entry.Amount); }

        /// <summary>
        /// Points promised to rewards on live holds are not available for another.
        /// </summary>
        int Available(Account a, RewardProgram program)
        {
            return PointBalance(a, program.Id) - reservations.Where(r => r.Owner == a && Alive(r)).SelectMany(r => r.Promos).Where(x => x.Program == program).Sum(x => x.Promo.Cost);
        }

        public ResponseBase GetRewardsInfo(GetRewardsInfoRequest q, Account a)
        {
            return new RewardsInfoResponse
            {
                Programs = seed.RewardPrograms.Select(p => new RewardsInfoProgram { Name = p.Name, Balance = PointBalance(a, p.Id), RewardTransactions = Newest(a.Points.Where(x => x.Program == p.Id).Select(x => x.Entry).ToList(), 0).ToList() }).ToList()
            };
        }

        public ResponseBase GetMemberPrograms(GetMemberProgramsRequest q, Account a)
        {
            return new MemberProgramsResponse
            {
                MemberPrograms = seed.RewardPrograms.Select(p => new MemberProgramsSummary { Id = p.Id, Name = p.Name, MemberCode = p.Code, MemberNumber = a.Number.ToString("D6"), StartDate = a.Created }).ToList()
            };
        }

        // Tee times: slots per course every IntervalMinutes from FirstTee to LastTee, PlacesPerTime each.

        Course FindCourse(int id) { return seed.Facility.Courses.Find(c => c.Id == id); }
        PriceColumn FindPrice(string id) { return seed.PriceColumns.Find(p => p.Id == id); }
        List<string> Amenities(Course c) { return seed.Amenities.TryGetValue(c.Id, out var list) ? list.ToList() : new List<string>(); }
        static string SlotId(Course c, DateTime t) { return c.Id + "-" + t.ToString("yyyyMMddHHmm"); }

        IEnumerable<DateTime> Times(DateTime day)
        {
            for (var t = day.Date + seed.FirstTee; t <= day.Date + seed.LastTee; t = t.AddMinutes(seed.IntervalMinutes))
            {
                yield return t;
            }
        }

        /// <summary>
        /// A pending hold lives until it expires or is released; expiry is noticed here.
        /// </summary>
        bool Alive(Reservation r)
        {
            if (r.Status == "Pending" && r.Expires <= Now) r.Status = "Expired";
            return r.Status == "Pending";
        }

        int Open(Course c, DateTime t)
        {
            if (t <= Now || !Times(t).Contains(t)) return 0;
            return seed.PlacesPerTime - reservations.Where(r => r.Course == c && (r.Status == "Complete" || Alive(r))).SelectMany(r => r.StartTimes).Where(s => s.Time == t).Sum(s => s.Players);
        }

        /// <summary>
        /// The group's start times: full slots from t on (6 -> 4 + 2), or null when it does not fit.
        /// </summary>
        List<StartTime> Split(Course c, DateTime t, int players)
        {
            var starts = new List<StartTime>();
            for (; players > 0; t = t.AddMinutes(seed.IntervalMinutes))
            {
                var take = Math.Min(players, seed.PlacesPerTime);
                if (Open(c, t) < take) return null;
                starts.Add(new StartTime { Time = t, Players = take });
                players -= take;
            }
            return starts;
        }

        bool Deal(DateTime t) { return t.Date < Now.Date.AddDays(seed.HotDealDays) && t.TimeOfDay >= seed.HotDealsFrom; }
        decimal Price(PriceColumn p, DateTime t) { return Deal(t) ? Math.Round(p.Price * (100 - seed.HotDealPercent) / 100, 2) : p.Price; }

        IEnumerable<SearchTeeTime> Slots(DateTime day)
        {
            return from t in Times(day)
                   from c in seed.Facility.Courses
                   let open = Open(c, t)
                   where open > 0
                   select new SearchTeeTime
                   {
                       TeeDateTime = t, TeeTimeId = SlotId(c, t), CourseId = c.Id, CourseName = c.Name, GroupSize = open == 1 ? "1" : "1-" + open,
                       ValidPrices = seed.PriceColumns.Select(p => new SearchTeeTimePrice { PriceColumnId = p.Id, PriceColumnName = p.Name, EffectivePrice = Price(p, t), OriginalPrice = Deal(t) ? p.Price : (decimal?)null }).ToList()
                   };
        }

        public ResponseBase GetTeeTimes(GetTeeTimesRequest q, Account _)
        {
            return q.TeeDate.Date < Now.Date ? Fail(Invalid("TeeDate", "Date is in the past.")) : new TeeTimesResponse { TeeTimes = Slots(q.TeeDate).ToList() };
        }

        public ResponseBase GetHotDeals(GetHotDealsRequest q, Account _)
        {
            return new HotDealsResponse { TeeTimes = Enumerable.Range(0, seed.HotDealDays).SelectMany(d => Slots(Now.Date.AddDays(d))).Where(s => Deal(s.TeeDateTime)).Take(seed.HotDealCount).ToList() };
        }

        public ResponseBase GetTeeTimeDetail(GetTeeTimeDetailRequest q, Account _)
        {
            var c = FindCourse(q.CourseId);
            var p = FindPrice(q.PriceColumnId);
            var size = q.GroupSize ?? 0;
            if (q.TeeDate.Date < Now.Date) return Fail(Invalid("TeeDate", "Date is in the past."));
            if (c == null) return Fail(Error.InvalidCourse);
            if (p == null) return Fail(Invalid("PriceColumnId", "Unknown price"));
            var open = Math.Min(Open(c, q.TeeDate), c.MaxReservationsPerGroup);
            var starts = open == 0 || size > c.MaxReservationsPerGroup ? null : Split(c, q.TeeDate, size > 0 ? size : open);
            if (starts == null) return Fail(Error.NoTimesAvailable);
            var max = Enumerable.Range(1, c.MaxReservationsPerGroup).Last(n => n <= open || Split(c, q.TeeDate, n) != null);
            var first = (TeeTimeAllowedSizes)Enumerable.Range(1, open).Sum(n => 1 << (n - 1));
            return new TeeTimeDetailResponse
            {
                CourseId = c.Id, Description = seed.TeeTimeTerms, TeeDateTime = q.TeeDate, TeeTimeId = SlotId(c, q.TeeDate), EffectivePrice = Price(p, q.TeeDate), PriceColumnId = p.Id,
                GroupSize = first | (max > seed.PlacesPerTime ? TeeTimeAllowedSizes.Group : TeeTimeAllowedSizes.None), FirstTeeTimeGroupSize = first,
                ArbitrarySize = size > 0 ? size : (int?)null, MaxGroupSize = max, StartTimes = starts, Amenities = Amenities(c),
                DisplayAdjustments = seed.PlayerAdjustments.Select(d => new TeeTimesAdjustmentDetail { Name = d.Name, Amount = d.Amount }).ToList()
            };
        }

        public ResponseBase HoldTeeTime(HoldTeeTimeRequest q, Account a)
        {
            var c = FindCourse(q.CourseId);
            var p = FindPrice(q.PriceColumnId);
            if (c == null) return Fail(Error.InvalidCourse);
            if (p == null) return Fail(Invalid("PriceColumnId", "Unknown price"));
            if (q.GroupSize < 1 || q.GroupSize > c.MaxReservationsPerGroup) return Fail(Invalid("GroupSize", "Group size not offered"));
            var starts = Split(c, q.TeeDateTime, q.GroupSize);
            if (starts == null) return Fail(Error.NoTimesAvailable);
            var r = new Reservation
            {
                Id = NextId(), Owner = a, Course = c, Time = q.TeeDateTime, Players = q.GroupSize, Price = Price(p, q.TeeDateTime), StartTimes = starts, Expires = Now + HoldTime,
                Products = seed.Products.Select(x => new AddOnProduct
                {
                    ProductId = x.ProductId, ProductName = x.ProductName, ProductDescription = x.ProductDescription, EffectivePrice = x.EffectivePrice, DisplayPrice = Money(x.EffectivePrice),
                    DisplayOriginalPrice = x.DisplayOriginalPrice, MinQuantity = x.MinQuantity, MaxQuantity = x.MaxQuantity, Quantity = x.MinQuantity, Message = x.Message
                }).ToList()
            };
            reservations.Add(r);
            return Pending(r);
        }

        // Reservations

        class Sums
        {
            public decimal Greens, Total;
            public List<AdjustmentData> Display;
            public List<PromoCodeAdjustment> Promo;
            public List<AddOnAdjustment> AddOns;
        }

        /// <summary>
        /// Greens fee per player times players, the per-player adjustments times players, promo
        /// and reward discounts off the greens fee left (negative), selected add-ons.
        /// </summary>
        Sums Amounts(Reservation r)
        {
            var s = new Sums { Greens = r.Price * r.Players, Promo = new List<PromoCodeAdjustment>() };
            var left = s.Greens;
            foreach (var x in r.Promos.OrderBy(x => x.Program != null))
            {
                var off = Discount(x.Promo, left);
                left -= off;
                s.Promo.Add(new PromoCodeAdjustment { DisplayName = x.Promo.Name, PromoCodeCode = x.Promo.Code, TotalAmount = -off });
            }
            s.Display = seed.PlayerAdjustments.Select(d => new AdjustmentData { Name = d.Name, Amount = d.Amount * r.Players }).ToList();
            s.AddOns = r.Products.Where(p => p.Selected).Select(p => new AddOnAdjustment { Name = p.ProductName, Total = p.Quantity * p.EffectivePrice, BreakOut = p.Quantity + " x " + Money(p.EffectivePrice) }).ToList();
            s.Total = left + s.Display.Sum(d => d.Amount) + s.AddOns.Sum(d => d.Total);
            return s;
        }

        /// <summary>
        /// The whole total is due online, so nothing is due at the course.
        /// </summary>
        PendingReservationResponse Pending(Reservation r)
        {
            var m = Amounts(r);
            return new PendingReservationResponse
            {
                ReservationId = r.Id, CourseName = r.Course.Name, TeeTimeDescription = seed.TeeTimeTerms, TeeTimeTeeDateTime = r.Time, Amenities = Amenities(r.Course),
                NumberOfPlayers = r.Players, StartTimes = r.StartTimes, GreensFeeAmount = m.Greens, GreensFeeAmoutPerPlayer = r.Price, TotalAmount = m.Total,
                AmountDueOnline = m.Total, AmountDueAtCourse = 0, CreditCardRequired = m.Total > 0, TeeTimePolicyRequiresConfirmation = seed.TermsRequireConfirmation,
                PaymentSource = CardSource(r.Owner), ValidCreditCardTypes = seed.AcceptedCards,
                AdjustmentsByDisplayGroup = m.Display, AdjustmentsByPromoCode = m.Promo, AddOnAdjustmentsWithBreakout = m.AddOns,
                PromoCodes = Codes(false), PromoCodeCustomers = Customers(r.Promos), Products = r.Products,
                RewardPrograms = seed.RewardPrograms.Select(p => new RewardProgramRedeem
                {
                    Id = p.Id, Name = p.Name, Description = p.Description, Balance = Available(r.Owner, p),
                    Promotions = p.Promotions.Select(x => new RewardPromoRedeem { Id = x.Id, Code = x.Code, Name = x.Name, Description = x.Description, Cost = x.Cost }).ToList()
                }).ToList()
            };
        }

        T Info<T>(Reservation r) where T : CheckoutResponse, new()
        {
            var m = Amounts(r);
            var a = r.Owner;
            var lines = r.Paid > 0 ? new List<TeeTimesMerchantAdjustment> { new TeeTimesMerchantAdjustment { NameOnStatement = r.ByBalance ? seed.MibeTecStatementName : seed.CardStatementName, Amount = r.Paid } } : new List<TeeTimesMerchantAdjustment>();
            return new T
            {
                Id = r.Id, CourseName = r.Course.Name, TeeTimeTeeDateTime = r.Time, TeeTimeDescription = seed.TeeTimeTerms, Amenities = Amenities(r.Course), NumberOfPlayers = r.Players,
                StartTimes = r.StartTimes, TotalAmount = m.Total, GreensFeeAmount = m.Greens, EffectiveGreensFeeAmount = m.Greens + m.Promo.Sum(x => x.TotalAmount),
                AmountDueOnline = m.Total, AmountDueAtCourse = 0, AdjustmentsByDisplayGroup = m.Display, AdjustmentsByPromoCode = m.Promo, AddOnAdjustmentsWithBreakout = m.AddOns,
                MerchantAdjustments = lines, CreditCardMerchantAdjustments = r.ByBalance ? new List<TeeTimesMerchantAdjustment>() : lines, MibeTecMerchantAdjustments = r.ByBalance ? lines : new List<TeeTimesMerchantAdjustment>(),
                RewardPrograms = seed.RewardPrograms.Select(p => new ReservationRewardProgram { Name = p.Name, Balance = PointBalance(a, p.Id), RewardTransactions = a.Points.Where(x => x.Program == p.Id && x.Reservation == r.Id).Select(x => x.Entry).ToList() }).ToList()
            };
        }

        Error Find(int id, Account a, out Reservation r)
        {
            r = reservations.Find(x => x.Id == id);
            return r == null ? Error.ReservationNotFound : r.Owner != a ? Error.ResvNotForCustomer : null;
        }

        Error Held(int id, Account a, out Reservation r)
        {
            return Find(id, a, out r) ?? (Alive(r) ? null : r.Status == "Expired" ? Error.Timeout : Error.ReservationNotPending);
        }

        public ResponseBase AddPromoCode(AddPromoCodeRequest q, Account a)
        {
            Reservation r;
            var p = seed.PromoCodes.Find(x => !x.Reload && Same(x.Code, q.PromoCode));
            var e = Held(q.ReservationId, a, out r) ?? (p == null ? Error.InvalidPromoCode : r.Promos.Any(x => x.Program == null) ? Error.AddPromoCodeError : null);
            if (e != null) return Fail(e);
            r.Promos.Add(new Applied { Id = NextId(), Promo = p });
            return Pending(r);
        }

        public ResponseBase AddRewardPromoCode(AddRewardPromoCodeRequest q, Account a)
        {
            Reservation r;
            var program = seed.RewardPrograms.Find(x => x.Promotions.Any(y => y.Id == q.PromoCodeId));
            var p = program?.Promotions.Find(y => y.Id == q.PromoCodeId);
            var e = Held(q.ReservationId, a, out r) ?? (p == null ? Error.InvalidPromoCode : r.Promos.Any(x => x.Program != null) || Available(a, program) < p.Cost ? Error.AddPromoCodeError : null);
            if (e != null) return Fail(e);
            r.Promos.Add(new Applied { Id = NextId(), Promo = p, Program = program });
            return Pending(r);
        }

        public ResponseBase RemovePromoCode(RemovePromoCodeRequest q, Account a)
        {
            Reservation r;
            var e = Held(q.ReservationId, a, out r) ?? (r.Promos.RemoveAll(x => x.Id == q.PromoCodeCustomerId) == 0 ? Error.AddPromoCodeError : null);
            return e != null ? Fail(e) : Pending(r);
        }

        public ResponseBase GetAddOnProducts(GetAddOnProductsRequest q, Account a)
        {
            Reservation r;
            return Held(q.ReservationId, a, out r) is Error e ? Fail(e) : new AddOnProductsResponse { Products = r.Products };
        }

        public ResponseBase AddOnProductUpdate(AddOnUpdateRequest q, Account a)
        {
            Reservation r;
            var e = Held(q.ReservationId, a, out r);
            if (e != null) return Fail(e);
            var updates = q.Products ?? new List<AddOnProduct>();
            foreach (var x in updates)
            {
                var p = r.Products.Find(y => y.ProductId == x.ProductId);
                if (p == null) return Fail(Invalid("Products", "Unknown product"));
                if (x.Selected && (x.Quantity < p.MinQuantity || x.Quantity > p.MaxQuantity)) return Fail(Invalid("Products", p.ProductName + ": choose " + p.MinQuantity + " to " + p.MaxQuantity));
            }
            foreach (var x in updates)
            {
                var p = r.Products.Find(y => y.ProductId == x.ProductId);
                p.Selected = x.Selected;
                p.Quantity = x.Selected ? x.Quantity : p.Quantity;
            }
            return Pending(r);
        }

        /// <summary>
        /// Ignored by the app: releasing a released or expired hold succeeds again.
        /// </summary>
        public ResponseBase ReleaseHold(ReleaseHoldRequest q, Account a)
        {
            Reservation r;
            var e = Find(q.ReservationId, a, out r);
            if (e == null && Alive(r)) r.Status = "Released";
            else if (e == null && r.Status != "Released" && r.Status != "Expired") e = Error.ReservationNotPending;
            return e != null ? Fail(e) : new ReleaseHoldResponse();
        }

        public ResponseBase Checkout(CheckoutRequest q, Account a)
        {
            Reservation r;
            var e = Held(q.ReservationId, a, out r);
            if (e != null) return Fail(e);
            var due = Amounts(r).Total;
            // A card checkout in this stub only requires a saved, unexpired card on the account,
            // and nothing is charged to it. The live facility service would take the amount due
            // from the card.
            if (due > 0 && !q.UsingMibeTec) e = a.Card == null ? Error.CreditCardRequired : Expired(a.Card) ? Error.CardExpired : null;
            if (due > 0 && q.UsingMibeTec) e = !seed.Facility.MibeTecEnabledForReservation ? Error.InvalidPaymentSource : WalletError(a, false) ?? (Balances(a).TotalBalance < due ? Error.InsufficientBalance : null);
            if (e != null) return Fail(e);
            if (due > 0 && q.UsingMibeTec)
            {
                Debit(a, due);
                Record(a, "Tee Time", due, 0, r.Course.Name + " " + r.Time.ToString("MMM d h:mm tt", CultureInfo.GetCultureInfo("en-US")));
            }
            r.Status = "Complete";
            r.ByBalance = q.UsingMibeTec;
            r.Paid = due;
            foreach (var x in r.Promos.Where(x => x.Program != null))
            {
                AddPoints(a, x.Program.Id, r.Id, -x.Promo.Cost, "Redeemed " + x.Promo.Name);
            }
            foreach (var p in seed.RewardPrograms.Where(p => p.PointsPerDollar > 0 && due >= 1))
            {
                AddPoints(a, p.Id, r.Id, (int)Math.Floor(due) * p.PointsPerDollar, "Tee time " + r.Time.ToString("MMM d", CultureInfo.GetCultureInfo("en-US")) + ", " + r.Course.Name);
            }
            return Info<CheckoutResponse>(r);
        }

        public ResponseBase CancelReservation(CancelReservationRequest q, Account a)
        {
            Reservation r;
            var e = Find(q.ReservationId, a, out r) ?? (r.Status != "Complete" ? Error.ReservationNotComplete : r.Time <= Now.AddHours(seed.CancelHours) ? Error.ReservationCancelWindowError : null);
            if (e != null) return Fail(e);
            r.Status = "Cancelled";
            r.Notes = q.Notes;
            if (r.ByBalance && r.Paid > 0)
            {
                Credit(a, r.Paid, false);
                Record(a, "Refund", r.Paid, 0, r.Course.Name + " reservation cancelled");
            }
            foreach (var x in a.Points.Where(x => x.Reservation == r.Id).ToList())
            {
                AddPoints(a, x.Program, r.Id, -x.Entry.Amount, "Cancelled: " + x.Entry.Description);
            }
            return new ResponseBase();
        }

        public ResponseBase GetReservations(GetReservationsRequest q, Account a)
        {
            return new ReservationResponse
            {
                Reservations = reservations.Where(r => r.Owner == a && r.Status == "Complete" && r.Time > Now).OrderBy(r => r.Time)
                    .Select(r => new ReservationSummary { Id = r.Id, TeeTimeTeeDateTime = r.Time, NumberOfPlayers = r.Players, TotalAmount = Amounts(r).Total }).ToList()
            };
        }

        public ResponseBase GetReservationInfo(GetReservationInfoRequest q, Account a)
        {
            Reservation r;
            return Find(q.ReservationId, a, out r) is Error e ? Fail(e) : Info<ReservationInfoResponse>(r);
        }

        // Facility, messages, devices, feedback

        public ResponseBase GetFacilityInfo(GetFacilityInfoRequest q, Account _) { return seed.Facility; }
        public ResponseBase GetMibeTecOptions(GetCashOptionsRequest q, Account _) { return new MibeTecOptionsResponse { Options = seed.MibeTecOptions }; }
        public ResponseBase GetCollectedByList(CollectedByListRequest q, Account _) { return new CollectedByListResponse { CollectedBys = seed.Staff }; }

        public ResponseBase GetWeather(GetWeatherRequest q, Account _)
        {
            return new WeatherResponse
            {
                WeatherDays = seed.Weather.Select((w, i) => new WeatherDay { Date = Now.Date.AddDays(i), HighTemp = w.HighTemp, LowTemp = w.LowTemp, WeatherIcon = w.WeatherIcon, ConditionDescription = w.ConditionDescription, Wind = w.Wind }).ToList()
            };
        }

        public ResponseBase GetFacilityAssets(GetFacilityAssetsRequest q, Account _)
        {
            var version = seed.Facility.AssetsVersion;
            if (q.CurrentAssetsVersion < 0 || q.CurrentAssetsVersion > version) return Fail(Error.InvalidAssetVersion);
            return new FacilityAssetsResponse { AssetVersion = version, ZipFile = q.CurrentAssetsVersion < version ? (assets = assets ?? Seed.Zip(seed.BackgroundImages)) : new byte[0] };
        }

        public ResponseBase GetMessages(GetMessagesRequest q, Account a)
        {
            return new AppMessagesResponse
            {
                TotalMesssageCount = messages.Count, UnreadMessagesCount = messages.Count(m => !a.Read.Contains(m.Id)),
                Messages = Newest(messages, q.MaxCount).Select(m => new Message { Id = m.Id, Title = m.Title, Description = m.Description, URL = m.URL, IsReady = a.Read.Contains(m.Id) }).ToList()
            };
        }

        public ResponseBase UpdateReadMessages(UpdateMessagesRequest q, Account a)
        {
            a.Read.UnionWith((q.MessagesRead ?? new List<int>()).Where(id => messages.Any(m => m.Id == id)));
            return new ResponseBase();
        }

        /// <summary>
        /// One record per DeviceId; an empty push token keeps the one already known, and a signed-in
        /// caller's id is kept with the device.
        /// </summary>
        public ResponseBase RegisterDevice(DeviceRegisterRequest q, Account _)
        {
            Account a;
            var d = Devices.Find(x => x.DeviceId == q.DeviceId);
            if (d == null) Devices.Add(d = new Device { Id = NextId(), DeviceId = q.DeviceId });
            d.PushMessageToken = string.IsNullOrEmpty(q.PushMessageToken) ? d.PushMessageToken : q.PushMessageToken;
            d.Manufacturer = q.Manufacturer;
            d.Model = q.Model;
            d.OSVersion = q.OSVersion;
            d.CustomerId = Authenticate(q, out a) == null ? a.Id : d.CustomerId;
            return new DeviceRegisterResponse { DeviceId = d.Id };
        }

        public ResponseBase SendFeedback(SendFeedbackRequest q, Account a)
        {
            if (string.IsNullOrWhiteSpace(q.Feedback)) return Fail(Invalid("Feedback", "Feedback Required"));
            feedback.Add(Now.ToString("yyyy-MM-dd HH:mm") + " " + a.EmailAddress + ": " + q.Feedback);
            return new SendFeedbackResponse();
        }
    }
}
