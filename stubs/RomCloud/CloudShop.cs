// Stand-in for the vendor's cloud (ROM server): one stored shop (profile, base data, online orders) from RomCloud.json, and the
// encryption that the POS side undoes (SecurityUtil.SqlDesDecrypt for GetShopInfo/GetMqttConfigInfo, DesDecrypt for
// the head-office connection string).
using System.Data;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RomCloud
{
    public class CloudDataFile
    {
        public List<CloudShop> Shops { get; set; }

        public static CloudDataFile Load(string file)
        {
            return JsonConvert.DeserializeObject<CloudDataFile>(File.ReadAllText(file, Encoding.UTF8));
        }
    }

    public class CloudShop
    {
        public string Code { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public uint OrganizationId { get; set; }
        public string LogLevel { get; set; }
        public JObject Merchant { get; set; }
        /// <summary>
        /// The other fields of the shop information (RegisterShopResultDTO) as the POS reads them.
        /// </summary>
        public JObject Profile { get; set; }
        public JObject Mqtt { get; set; }
        public JObject PosServicePackage { get; set; }
        /// <summary>
        /// Base data rows by table name, with the column names of the shop database.
        /// </summary>
        public JObject Tables { get; set; }
        /// <summary>
        /// Online orders (takeout, bookings) waiting for the shop, rows by table name.
        /// </summary>
        public JObject OnlineOrders { get; set; }

        /// <summary>
        /// The shop key as the POS sends it (shopKey parameter): MD5 of the key.
        /// </summary>
        public bool IsShopKey(string md5Key)
        {
            return string.Equals(Md5(Key), md5Key, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Staff serial of an enabled staff member whose user password (stored as MD5) is pwd.
        /// </summary>
        public bool IsStaff(string staffSerial, string pwd)
        {
            JObject staff = Rows("staff").FirstOrDefault(r => (string)r["staff_serial"] == staffSerial
                && (int)r["status_code"] == 1 && (int)r["is_enable"] == 1);
            if (staff == null)
            {
                return false;
            }
            JObject user = Rows("user").FirstOrDefault(r => (int)r["staff_id"] == (int)staff["staff_id"]
                && (int)r["status_code"] == 1 && (int)r["is_enable"] == 1);
            return user != null && string.Equals((string)user["login_password"], Md5(pwd ?? string.Empty), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Shop information (RegisterShopResultDTO); the merchant's connection string is DES-encrypted with the
        /// upper-case MD5 of the shop code, as RegisterShopResultDTO.DbString decrypts it.
        /// </summary>
        public JObject ShopInfo()
        {
            JObject info = (JObject)Profile.DeepClone();
            info["Code"] = Code;
            info["Key"] = Key;
            info["ShopName"] = Name;
            info["OrganizationId"] = OrganizationId;
            info["LogLevel"] = LogLevel;
            info["Merchant"] = new JObject
            {
                ["Code"] = Merchant["code"],
                ["Name"] = Merchant["name"],
                ["Type"] = Merchant["type"],
                ["DBConnStr"] = DesEncrypt(Md5(Code).ToUpper(), (string)Merchant["dbConnStr"])
            };
            return info;
        }

        /// <summary>
        /// {Salt, Data}: Data is the JSON of value encrypted with Salt + shop key.
        /// </summary>
        public JObject Sealed(JToken value)
        {
            string salt = Guid.NewGuid().ToString("N").Substring(0, 8);
            return new JObject
            {
                ["Salt"] = salt,
                ["Data"] = SqlDesEncrypt(salt + Key, value.ToString(Formatting.None))
            };
        }

        public List<JObject> Rows(string tableName)
        {
            JArray rows = Tables[tableName] as JArray;
            return rows == null ? new List<JObject>() : rows.Cast<JObject>().ToList();
        }

        /// <summary>
        /// One table as DataSet XML (with schema), gzip-compressed when asked, in Base64 (GetBaseInfoForVersion).
        /// A table the shop has no rows for comes back empty.
        /// </summary>
        public string TableData(string tableName, bool compress)
        {
            using (DataSet ds = new DataSet())
            using (MemoryStream ms = new MemoryStream())
            {
                ds.Tables.Add(ToDataTable(tableName, Rows(tableName)));
                ds.WriteXml(ms, XmlWriteMode.WriteSchema);
                byte[] bytes = ms.ToArray();
                return Convert.ToBase64String(compress ? GZip(bytes) : bytes);
            }
        }

        /// <summary>
        /// The online orders as a DataSet in binary form (Download).
        /// </summary>
        public byte[] OnlineOrderData()
        {
            using (DataSet ds = new DataSet())
            using (MemoryStream ms = new MemoryStream())
            {
                foreach (JProperty table in (OnlineOrders ?? new JObject()).Properties())
                {
                    ds.Tables.Add(ToDataTable(table.Name, table.Value.Cast<JObject>()));
                }
                ds.RemotingFormat = SerializationFormat.Binary;
                new BinaryFormatter().Serialize(ms, ds);
                return ms.ToArray();
            }
        }

        private static DataTable ToDataTable(string tableName, IEnumerable<JObject> rows)
        {
            DataTable table = new DataTable(tableName);
            foreach (JObject row in rows)
            {
                foreach (JProperty column in row.Properties())
                {
                    if (!table.Columns.Contains(column.Name))
                    {
                        table.Columns.Add(column.Name, ColumnType(column.Value));
                    }
                }
                DataRow dr = table.NewRow();
                foreach (JProperty column in row.Properties())
                {
                    dr[column.Name] = column.Value.Type == JTokenType.Null ? DBNull.Value : column.Value.ToObject(table.Columns[column.Name].DataType);
                }
                table.Rows.Add(dr);
            }
            return table;
        }

        private static Type ColumnType(JToken value)
        {
            switch (value.Type)
            {
                case JTokenType.Integer:
                    return typeof(long);
                case JTokenType.Float:
                    return typeof(decimal);
                case JTokenType.Boolean:
                    return typeof(bool);
                default:
                    return typeof(string);
            }
        }

        public static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// DES, key = first 8 UTF-8 bytes of key (zero-padded), IV = key, Base64.
        /// </summary>
        public static string DesEncrypt(string key, string text)
        {
            byte[] rgbKey = new byte[8];
            byte[] bytes = Encoding.UTF8.GetBytes(key);
            Array.Copy(bytes, rgbKey, Math.Min(8, bytes.Length));
            return Encrypt(rgbKey, rgbKey, text);
        }

        /// <summary>
        /// DES, key = bytes 0-7 and IV = bytes 8-15 of the MD5 of key, Base64.
        /// </summary>
        public static string SqlDesEncrypt(string key, string text)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return Encrypt(hash.Take(8).ToArray(), hash.Skip(8).Take(8).ToArray(), text);
        }

        private static string Encrypt(byte[] rgbKey, byte[] rgbIV, string text)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static byte[] GZip(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
                {
                    zip.Write(data, 0, data.Length);
                }
                return ms.ToArray();
            }
        }

        public static byte[] GUnzip(byte[] data)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream ms = new MemoryStream())
            {
                zip.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
