// Stands in for the facility's web API, which can't be had: the facility's seed data (facility.json
// beside this file) and the blank background images its asset zip is built from.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ELMEREN.MibeTec.Models;
using Newtonsoft.Json;

namespace MibeTecServer
{
    public class PriceColumn
    {
        public string Id, Name;
        public decimal Price;
    }

    /// <summary>
    /// A promo code (Reload says whether it is for reloads or tee times) or a reward promotion
    /// (with its Cost in points): Percent off the greens fees or the reload price, plus Amount off,
    /// plus Bonus credited to the balance.
    /// </summary>
    public class Promo
    {
        public int Id, Cost;
        public string Code, Name, Description;
        public bool IsDisplayable, Reload;
        public decimal Percent, Amount, Bonus;
    }

    public class RewardProgram
    {
        public int Id, PointsPerDollar, WelcomePoints;
        public string Name, Code, Description;
        public List<Promo> Promotions = new List<Promo>();
    }

    public class Seed
    {
        public Guid Guid;
        public FacilityInfoResponse Facility;
        public Dictionary<int, List<string>> Amenities = new Dictionary<int, List<string>>();
        public string TeeTimeTerms, ReloadDescription, CardStatementName, MibeTecStatementName;
        public bool TermsRequireConfirmation, InitialBonusExpires;
        public TimeSpan FirstTee, LastTee, HotDealsFrom;
        public int IntervalMinutes, PlacesPerTime, HoldMinutes, CancelHours, HotDealPercent, HotDealDays, HotDealCount, BonusExpiresDays;
        public decimal InitialBonusAmount, GiftIncentivePercent;
        public CreditCardType AcceptedCards;
        public List<PriceColumn> PriceColumns = new List<PriceColumn>();
        public List<AdjustmentData> PlayerAdjustments = new List<AdjustmentData>();
        public List<Promo> PromoCodes = new List<Promo>();
        public List<RewardProgram> RewardPrograms = new List<RewardProgram>();
        public List<AddOnProduct> Products = new List<AddOnProduct>();
        public List<ReloadAmount> ReloadAmounts = new List<ReloadAmount>();
        public List<MibeTecOption> MibeTecOptions = new List<MibeTecOption>();
        public List<Message> Messages = new List<Message>();
        public List<CollectedByInfo> Staff = new List<CollectedByInfo>();
        public List<WeatherDay> Weather = new List<WeatherDay>();
        public List<string> BackgroundImages = new List<string>();

        /// <summary>
        /// facility.json is embedded in the assembly, so the server and tests that start it
        /// in-process read the same file wherever they run.
        /// </summary>
        public static Seed Load()
        {
            using (var stream = typeof(Seed).Assembly.GetManifestResourceStream("facility.json"))
            using (var reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<Seed>(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// The asset zip: one blank placeholder PNG per background image name, each a flat shade.
        /// </summary>
        public static byte[] Zip(List<string> names)
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                for (int i = 0; i < names.Count; i++)
                {
                    using (var entry = archive.CreateEntry(names[i]).Open())
                    {
                        var shade = (byte)(60 + 40 * i);
                        var png = Png(320, 480, 40, shade, 60);
                        entry.Write(png, 0, png.Length);
                    }
                }
            }
            return zip.ToArray();
        }

        static byte[] Png(int width, int height, byte r, byte g, byte b)
        {
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 3];
                for (int x = 0; x < width; x++)
                {
                    row[1 + x * 3] = r;
                    row[2 + x * 3] = g;
                    row[3 + x * 3] = b;
                }
                for (int y = 0; y < height; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length), 0, 4);
            png.Write(typeAndData, 0, typeAndData.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var d in typeAndData)
            {
                crc ^= d;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            png.Write(BigEndian((int)~crc), 0, 4);
        }

        static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
