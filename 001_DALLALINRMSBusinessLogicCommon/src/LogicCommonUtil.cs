/*
 * Static helpers for order dishes, decimal rounding, loose type conversion and deep copying.
 * CreateFreeDish clones a dish and its add-on dishes, resets discount and price fields on the
 * clones, scales add-on quantities by the freed share, and then reduces the originals by the same
 * share. SetAllFree applies the same reset in place without cloning. Every dish it changes is
 * re-priced through DishPriceLogicBiz.CalculateIOrderDishDataAmount. The converters return a
 * caller-given or type default on null, DBNull or text that does not parse.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DALLALIN.RMS.BusinessLogicCommon
{
    /// <summary>
    /// The class must stay static and non-nested because ToFixed and Ceiling are extension methods
    /// on decimal.
    /// </summary>
    static class LogicCommonUtil
    {
        /// <summary>
        /// Splits num units off dish into new free lines and returns them, main clone first and
        /// then one clone per sub-dish; dish and every entry of subDishes are also changed in
        /// place. Example: dish.DishNum 4 and num 1 give freeProportion 0.25. A sub-dish of 8
        /// becomes a clone of 2 and an original of 6, and dish drops to 3. A dish with DishNum 0
        /// makes the division throw DivideByZeroException.
        /// </summary>
        public static List<AbstractOrderDishData> CreateFreeDish(decimal num, AbstractOrderDishData dish, List<AbstractOrderDishData> subDishes, IsFreeDishType freeType, WeightDishRoundRule roundRule, bool cookingNotUseRateDiscount)
        {
            // freeProportion is read from dish.DishNum before the original is reduced at the end;
            // doing the reduction first would scale the sub-dishes by the wrong share.
            var newOrderDishList = new List<AbstractOrderDishData>();
            // 根据一道主菜
            var cloneModel = DeepCloneByEmit<AbstractOrderDishData>(dish);
            // 免费部分所占比例
            var freeProportion = num / dish.DishNum;
            // 设置新的id
            cloneModel.OrderDishId = Guid.NewGuid().ToString().GetHashCode();
            // OrderDishId above is the hash of a fresh GUID string, so it is a pseudo-random int
            // rather than a value from a sequence.
            cloneModel.DishNum = num; // 正好等于急单的数目
            cloneModel.IsFreeDish = (int)freeType;
            // Discount fields go to 100 together with scheme 0 and DiscountType None, so the free
            // copy keeps none of the discounts of the source line.
            cloneModel.Discount = 100;
            cloneModel.NormalDiscount = 100;
            cloneModel.MemberDiscount = 100;
            cloneModel.DiscountSchemeId = 0;
            cloneModel.DiscountType = (int)DishDiscountType.None;
            cloneModel.PriceType = 0; // 不知道为什么需要清除
            // The free line is priced from DishPriceOrg, not from any special sale price the
            // source line had.
            cloneModel.SalePrice = cloneModel.DishPriceOrg;
            // 清除做法价格
            cloneModel.CookingPrice = cloneModel.ActualCookingPrice = 0.00m;
            cloneModel.DishReturnCount = 0; // 清除急单菜品的退菜数量，
            cloneModel.ReturnOrderDishId = 0; // 清除急单菜品的退菜id （退菜时会用到）
            cloneModel.IsDerivedByTicketUsing = true;

            // Amounts are recalculated only after every field is reset, so the calculation sees
            // the clone's final state.
            DishPriceLogicBiz.CalculateIOrderDishDataAmount(cloneModel, roundRule, cookingNotUseRateDiscount);
            newOrderDishList.Add(cloneModel);

            // 急单所有附加菜品数量跟随减少
            subDishes.ForEach(d =>
            {
                // 深clone
                var t = DeepCloneByEmit<AbstractOrderDishData>(d);
                // Each add-on clone is tied to the new main clone's id, so the free add-ons belong
                // to the free line and not to the original.
                t.BelongOrderDishId = cloneModel.OrderDishId;
                // The quantity follows the main dish's share: 8 × 0.25 gives 2.
                t.DishNum = d.DishNum * freeProportion; // 减少 数量
                t.IsFreeDish = (int)freeType;
                t.Discount = 100;
                t.NormalDiscount = 100;
                t.MemberDiscount = 100;
                t.DiscountSchemeId = 0;
                t.DiscountType = (int)DishDiscountType.None;
                t.CookingPrice = t.ActualCookingPrice = 0.00m;
                t.PriceType = 0; // 不知道为什么需要清除
                t.SalePrice = t.DishPriceOrg; // 原价
                t.DishReturnCount = 0; // 清除急单菜品的退菜数量，
                t.ReturnOrderDishId = 0; // 清除急单菜品的退菜id （退菜时会用到）
                t.IsDerivedByTicketUsing = true;

                DishPriceLogicBiz.CalculateIOrderDishDataAmount(t, roundRule, cookingNotUseRateDiscount);
                newOrderDishList.Add(t);

            });

            // 修菜品数量
            dish.DishNum = dish.DishNum - num;
            // The original is re-priced at its reduced count, 3 in the example above.
            DishPriceLogicBiz.CalculateIOrderDishDataAmount(dish, roundRule, cookingNotUseRateDiscount);
            // 减少原账单菜品附加菜品数目
            subDishes.ForEach(d =>
            {
                // Removing d.DishNum × freeProportion leaves the remaining share: 8 − 2 = 6, which
                // matches the 2 given to the clone.
                d.DishNum = d.DishNum - d.DishNum * freeProportion;
                DishPriceLogicBiz.CalculateIOrderDishDataAmount(d, roundRule, cookingNotUseRateDiscount);
            });

            return newOrderDishList;
        }

        /// <summary>
        /// Marks the whole dish and all of its sub-dishes free in place, without cloning and
        /// without changing quantities, and re-prices each one. Unlike CreateFreeDish, it leaves
        /// cooking prices as they are and resets SalePrice only on the main dish.
        /// </summary>
        public static void SetAllFree(AbstractOrderDishData dish, List<AbstractOrderDishData> subDishes, IsFreeDishType freeType, WeightDishRoundRule roundRule, bool cookingNotUseRateDiscount)
        {
            dish.IsFreeDish = (int)freeType;
            dish.Discount = 100;
            dish.NormalDiscount = 100;
            dish.MemberDiscount = 100;
            dish.DiscountSchemeId = 0;
            dish.DiscountType = (int)DishDiscountType.None;
            dish.SalePrice = dish.DishPriceOrg;
            dish.PriceType = 0;
            DishPriceLogicBiz.CalculateIOrderDishDataAmount(dish, roundRule, cookingNotUseRateDiscount);

            subDishes.ForEach(o =>
            {
                o.IsFreeDish = (int)freeType;
                o.Discount = 100;
                o.NormalDiscount = 100;
                o.MemberDiscount = 100;
                o.DiscountSchemeId = 0;
                o.DiscountType = (int)DishDiscountType.None;
                o.PriceType = 0;
                DishPriceLogicBiz.CalculateIOrderDishDataAmount(o, roundRule, cookingNotUseRateDiscount);
            });
        }

        /// <summary>
        /// 保留小数
        /// </summary>
        /// <param name="d"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        public static decimal ToFixed(this decimal d, int s = 2)
        {
            // The result relies on decimal keeping the trailing zeros of the text it is parsed
            // from, so the returned value carries the padded scale.
            var str = d.ToString();
            // 是否包含小数点
            if (str.IndexOf('.') < 0)
            {
                // A value with no fractional part gets s zeros: 5 with s = 2 becomes "5.00", which
                // parses to 5.00.
                return ToDecimal((str + ".").PadRight(s + 1 + str.Length, '0'));
            }
            else
            {
                // 取小数
                string[] arr = str.Split('.');
                if (arr.Length > 1)
                {
                    string xiao = arr[1];
                    // A single fractional digit gets exactly one zero appended, so 1.5 becomes
                    // 1.50.
                    if (xiao.Length == 1)
                    {
                        return ToDecimal(str.PadRight(1 + str.Length, '0'));
                    }
                }
                // Two or more fractional digits are rounded half away from zero: 1.235 becomes
                // 1.24 and 1.234 becomes 1.23.
                return Math.Round(d, s, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// 按小数位向上取整，如 24.015 保留两位为 24.02
        /// </summary>
        public static decimal Ceiling(this decimal d, int s)
        {
            // With s = 2 the factor is 100: 24.015 × 100 = 2401.5, which is ceiled to 2402 and
            // divided back to 24.02.
            var factor = (decimal)Math.Pow(10, s);
            // Math.Ceiling rounds toward positive infinity, so −24.015 gives −24.01, not −24.02.
            return Math.Ceiling(d * factor) / factor;
        }

        /// <summary>
        /// A decimal or float is truncated toward zero, so 2.9 gives 2. Any other type goes through
        /// ToString and int.TryParse, so a double 2.5 or the text "2.5" returns defValue. A decimal
        /// outside the int range throws OverflowException from the cast.
        /// </summary>
        public static int ToInt(object value, int defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
            {
                int result = 0;
                if (value is decimal)
                    return (int)((decimal)value);

                if (value is float)
                    return (int)((float)value);

                return int.TryParse(value.ToString(), out result) ? result : defValue;
            }
        }

        public static int ToInt(object obj)
        {
            // Falls back to int.MinValue, so a failed conversion can be told apart from a real 0,
            // unlike the other one-argument overloads, which fall back to 0 or false.
            return ToInt(obj, int.MinValue);
        }

        public static uint ToUInt(object value)
        {
            return ToUInt(value, 0);
        }

        /// <summary>
        /// Casting a negative decimal such as −1 to uint throws OverflowException, while the text
        /// "−1" fails uint.TryParse and returns defaultValue.
        /// </summary>
        public static uint ToUInt(object value, uint defaultValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defaultValue;
            }
            else
            {
                uint result = 0;
                if (value is decimal)
                    return (uint)((decimal)value);

                if (value is float)
                    return (uint)((float)value);

                return uint.TryParse(value.ToString(), out result) ? result : defaultValue;
            }
        }
        /// <summary>
        /// Only the text form is parsed, so "300" or "1.0" returns defValue.
        /// </summary>
        public static byte ToTinyInt(object value, byte defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
            {
                byte r = 0;
                return byte.TryParse(value.ToString(), out r) ? r : defValue;
            }
        }

        public static short ToSmallInt(object value, short defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
            {
                short r = 0;
                return short.TryParse(value.ToString(), out r) ? r : defValue;
            }
        }

        /// <summary>
        /// decimal.TryParse reads the text with the current culture's separators; ToFixed depends
        /// on this to read back its own ToString output.
        /// </summary>
        public static decimal ToDecimal(object value, decimal defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
            {
                decimal r = 0;
                return decimal.TryParse(value.ToString(), out r) ? r : defValue;
            }
        }

        public static float ToFloat(object value, float defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
            {
                float r = 0;
                return float.TryParse(value.ToString(), out r) ? r : defValue;
            }
        }

        /// <summary>
        /// Behaves the same as ToSmallInt with a default value.
        /// </summary>
        public static short ToShort(object value, short defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
            {
                short r = 0;
                return short.TryParse(value.ToString(), out r) ? r : defValue;
            }
        }

        public static long ToBigInt(object value, long defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
            {
                long r = 0;
                return long.TryParse(value.ToString(), out r) ? r : defValue;
            }
        }

        /// <summary>
        /// Only "true", "false", "1" and "0" are matched, ignoring case, so a boxed bool works
        /// through its "True" and "False" text, while "yes" or "2" returns defValue.
        /// </summary>
        public static bool ToBool(object value, bool defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
            {
                if (value != null)
                {
                    if (value.ToString().ToLower() == "true")
                        return true;

                    if (value.ToString().ToLower() == "false")
                        return false;

                    if (value.ToString().ToLower() == "1")
                        return true;

                    if (value.ToString().ToLower() == "0")
                        return false;
                }

                return defValue;
            }
        }

        public static byte ToTinyInt(object value)
        {
            return ToTinyInt(value, 0);
        }

        public static short ToSmallInt(object value)
        {
            return ToSmallInt(value, 0);
        }

        public static decimal ToDecimal(object value)
        {
            return ToDecimal(value, 0.00M);
        }

        public static float ToFloat(object value)
        {
            return ToFloat(value, 0.00F);
        }

        public static long ToBigInt(object value)
        {
            return ToBigInt(value, 0);
        }

        public static bool ToBool(object value)
        {
            return ToBool(value, false);
        }

        public static DateTime ToDateTime(object value)
        {
            return ToDateTime(value, DateTime.MinValue);
        }

        public static string ToString(object value)
        {
            return ToString(value, string.Empty);
        }

        public static DateTime ToDateTime(object value, DateTime defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
            {
                // Each dictionary value is unboxed with (int), so a missing key or a value stored
                // as another numeric type throws instead of returning defValue.
                if (value is Dictionary<string, object>)
                {
                    Dictionary<string, object> dic = value as Dictionary<string, object>;

                    return new DateTime(
                        (int)dic["Year"],
                        (int)dic["Month"],
                        (int)dic["Day"],
                        (int)dic["Hour"],
                        (int)dic["Minute"],
                        (int)dic["Second"],
                        (int)dic["Millisecond"]);
                }
                else
                {
                    DateTime result = DateTime.MinValue;
                    // Any other value is parsed from its text with the current culture; text that
                    // does not parse returns defValue.
                    return DateTime.TryParse(value.ToString(), out result) ? result : defValue;
                }
            }
        }

        public static string ToString(object value, string defValue)
        {
            if (value == null || Convert.IsDBNull(value))
            {
                return defValue;
            }
            else
                return value.ToString();
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T DeepClone<T>(T obj) where T : class
        {
            // BinaryFormatter copies the whole object graph, so every type in it must be marked
            // serializable or Serialize throws.
            if (obj == null)
                return default(T);

            using (var ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                // The stream is rewound so that Deserialize reads from the first byte that
                // Serialize wrote.
                ms.Position = 0;
                return (T)bf.Deserialize(ms);
            }
        }

        /// <summary>
        /// 用于clone简单对象
        /// 一定设置MappingConfiguration.DefaultMapConfig()为深Map
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T DeepCloneByEmit<T>(T obj) where T : class
        {
            // Any exception from ObjectCopyUtil is swallowed and null is returned, so callers get
            // null instead of an exception when copying fails.
            try
            {
                return ObjectCopyUtil.DeepCloneByEmit(obj);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
