/*
 * Splits a run of pinyin letters into syllables by putting an apostrophe after each one, as part
 * of the SimpleKeyboard form. splitePinyin walks the input once. At an initial (zh, ch and sh are
 * joined) it takes the longest final that getYunMuByShengMu allows for that initial. After any
 * other character it looks for a final that can stand alone. When a vowel follows a piece ending
 * in g, n or r, that consonant is handed back to the next syllable by stepping the index back. The
 * static dictionary, key list and keyboard fields are shared by every instance of the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
namespace DALLALIN.RMS.WinControls.POS.Forms
{
    public partial class SimpleKeyboard : Form
    {
        #region 成员变量
        private static Dictionary<string, List<PinyinData>> _pinyinDict = new Dictionary<string, List<PinyinData>>();
        private static List<string> _pinyinKeys = new List<string>();
        private static SimpleKeyboard _keyBoard = null;
        #endregion
        private class PinyinData
        {
            public string chinese
            {
                get;
                set;
            }

            public int extra
            {
                get;
                set;
            }

            public int times
            {
                get;
                set;
            }

            public string py
            {
                get;
                set;
            }
        }
        private class PinyinFindUtil
        {
            /// <summary>
            /// The 20 single-letter initials, y, w and r included; a letter found here starts a new
            /// piece.
            /// </summary>
            public static string[] shenmu = "bpmfdtnlgkhjqxzcsywr".ToCharArray().Select(t => t.ToString()).ToArray();
            /// <summary>
            /// Initials that join a following h into zh, ch or sh.
            /// </summary>
            public static string[] zcs = "zcs".ToCharArray().Select(t => t.ToString()).ToArray();

            /// <summary>
            /// Finals that may form a syllable with no initial; only the branch for non-initial
            /// characters uses them.
            /// </summary>
            public static string[] yunmuA = "a o e ai ao ou ei er an ang en eng".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            //b
            private static string[] yunmuB = "a o ai ei ao an en ang eng i ie iao ian in ing u".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //p
            private static string[] yunmuP = "a o ai ei ao ou an en ang eng i ie iao ian in ing u".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //m
            private static string[] yunmuM = "a e o ai ei ao an en ang eng i ie iao iu ian in ing u".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //f
            private static string[] yunmuF = "a o ei ou an en ang eng u".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //d
            private static string[] yunmuD = "a o ai ei ao ou an en ang eng i ia ie iao ian iu ian ing u uo ui uan un ong".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //t
            private static string[] yunmuT = "a e ai ei ao ou an ang eng i ie iao ian ing u uo ui uan un ong".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //n l
            private static string[] yunmuNL = "a e o ai ei ao ou an en ang eng i ia ie iao ian iu ian in ing u uo ui uan un ong v ve".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //g k h
            private static string[] yunmuGKH = "a e ai ei ao ou an en ang eng u ua uo uai ui uan un uang ong".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //j q x
            private static string[] yunmuJQX = "i ia ie iao iu ian in iang ing v u ue ve van uan un vn iong".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //zh
            private static string[] yunmuZ = "a e i ai ei ao ou an en ang eng u ua uo uai ui uan un uang ong".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //ch
            private static string[] yunmuC = "a e i ai ao ou an en ang eng u ua uo uai ui uan un uang ong".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //sh
            private static string[] yunmuS = "a e i ai ei ao ou an en ang eng u ua uo uai ui uan un uang ong".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //r
            private static string[] yunmuR = "e i ao ou an en ang eng u ua uo ui uan un uang ong".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //y
            private static string[] yunmuY = "a e i o ao ou an in ang ing u ue uan un ong".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //w
            private static string[] yunmuW = "a o ai ei an en ang eng u".Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);



            /// <summary>
            /// Returns the input with an apostrophe after each piece, for example "fangan" gives
            /// "fan'gan'". Null, empty or whitespace-only input gives an empty string.
            /// </summary>
            public static string splitePinyin(string pinyin)
            {
                if (string.IsNullOrWhiteSpace(pinyin))
                {
                    return "";
                }
                var listResult = new List<string> { };
                var stringResult = string.Empty;

                // The body also moves i: forward past a matched syllable, and back by two when a
                // consonant is handed over, so each pass starts at the next unread character.
                for (var i = 0; i < pinyin.Length; i++)
                {
                    var ch = pinyin.ElementAt(i);
                    var py = ch.ToString();
                    if (shenmu.Contains(py))
                    {

                        var full = 0;
                        var lastI = i;
                        // z, c or s followed by h counts as one initial; i moves onto the h so the
                        // final is searched after it.
                        if (zcs.Contains(py) && i + 1 < pinyin.Length && pinyin.ElementAt(i + 1) == 'h')
                        {
                            i++;
                            py += "h";
                        }
                        var preFix = pinyin.Substring(i + 1);
                        // Finals are tried longest first, so the match is greedy: for "zhuang" the
                        // zh table yields "uang" before "u". Equal lengths keep table order
                        // because the sort is stable. Every letter in shenmu, and zh, ch and sh,
                        // has a table, so the list is never null here.
                        foreach (var y in getYunMuByShengMu(py).ToList().OrderByDescending(o => o.Length).ToList())
                        {
                            if (preFix.StartsWith(y))
                            {
                                full += y.Length;
                                break;
                            }
                        }
                        if (full > 0)
                        {
                            full++;
                            if (pinyin.Length >= i + full)
                            {
                                // full is the final's length plus one for the initial. For
                                // "zhang", i is 1 after the h and lastI is 0, so full is 4 and the
                                // piece is Substring(0, 5). i ends on index 4, so the loop's i++
                                // moves past the syllable.
                                stringResult += pinyin.Substring(lastI, full + i - lastI).TrimEnd('\'') + "'";
                                i = i + full - 1;
                            }
                        }
                        else
                        {
                            // No allowed final follows, so the initial stands alone as a piece:
                            // "bc" gives "b'c'".
                            stringResult += py.TrimEnd('\'') + "'";
                        }

                    }
                    else
                    {
                        try
                        {
                            // The apostrophe after the last piece is dropped so that piece's last
                            // letter can be checked. If nothing is handed back, the current
                            // character joins that piece directly.
                            stringResult = stringResult.TrimEnd('\'');
                            // A vowel after a piece ending in g, n or r may mean that consonant is
                            // the initial of the next syllable.
                            if (stringResult.EndsWith("g") || stringResult.EndsWith("n") || stringResult.EndsWith("r"))
                            {

                                var lastIndexOfSpell = stringResult.LastIndexOf("'");
                                string lastString;

                                string prefix = string.Empty;
                                // lastString is the last piece without its ending consonant, and
                                // prefix is its first two letters. When there is no apostrophe,
                                // the whole result is the last piece.
                                if (lastIndexOfSpell != -1)
                                {
                                    lastString = stringResult.Substring(lastIndexOfSpell + 1);
                                    lastString = lastString.Remove(lastString.Length - 1, 1);
                                    prefix = lastString.Substring(0, 2);
                                }
                                else if (stringResult.Length == 1)
                                {
                                    // A one-letter result is kept whole, so the two-letter
                                    // Substring is skipped for it. Its empty remainder matches no
                                    // final, so nothing is handed back.
                                    lastString = stringResult;
                                    prefix = lastString;
                                }
                                else
                                {
                                    lastString = stringResult;
                                    lastString = lastString.Remove(lastString.Length - 1, 1);
                                    prefix = lastString.Substring(0, 2);
                                }

                                if (prefix == "zh" || prefix == "ch" || prefix == "sh")
                                {
                                    // The part after zh, ch or sh must be a final of that initial:
                                    // in "zhang", lastString is "zhan" and "an" is allowed, so the
                                    // g is handed on.
                                    if (getYunMuByShengMu(prefix).Contains(lastString.Substring(2)))
                                    {
                                        // The consonant is removed and the syllable closed again
                                        // ("fang" becomes "fan'"). Stepping back makes the consonant
                                        // be read again as the initial of the next syllable.
                                        stringResult = stringResult.Remove(stringResult.Length - 1, 1).TrimEnd('\'') + "'";
                                        // i is on the vowel, one past the consonant; minus two
                                        // plus the loop's i++ lands on the consonant. For
                                        // "fangan", i goes from 4 to 2 to 3, the g.
                                        i -= 2;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // For any other piece the first letter is taken as the initial
                                    // and the rest must be one of its finals. A first letter with
                                    // no table returns null, and Contains then throws.
                                    ch = lastString.ElementAt(0);
                                    if (getYunMuByShengMu(ch.ToString()).Contains(lastString.Substring(1)))
                                    {
                                        stringResult = stringResult.Remove(stringResult.Length - 1, 1).TrimEnd('\'') + "'";
                                        i -= 2;
                                        continue;
                                    }
                                }

                            }

                            var full = 0;
                            var lastI = i;
                            // The final is searched after the current character, so the current
                            // character is the separator. For "xi'an", preFix is "an" and the
                            // result is "xi'an'".
                            var preFix = pinyin.Substring(i + 1);
                            foreach (var y in yunmuA.ToList().OrderByDescending(o => o.Length).ToList())
                            {
                                if (preFix.StartsWith(y))
                                {
                                    full += y.Length;
                                    break;
                                }
                            }
                            if (full > 0)
                            {
                                full++;
                                if (pinyin.Length >= i + full)
                                {
                                    // lastI equals i here, so the piece is the current character
                                    // plus the final. A leading apostrophe is kept because TrimEnd
                                    // only strips the end.
                                    stringResult += pinyin.Substring(lastI, full + i - lastI).TrimEnd('\'') + "'";
                                    i = i + full - 1;
                                }
                            }
                            else
                            {
                                // No standalone final follows, so the current character is added
                                // to the previous piece: "ai" yields "a'" and then "ai'".
                                stringResult += py + "'";
                            }
                        }
                        catch
                        {
                            // Any exception in this branch stops the walk and returns the text
                            // built so far. Examples are Substring(0, 2) on a last piece shorter
                            // than two letters, or a null finals table.
                            break;
                        }
                    }
                }
                return stringResult;
            }

            /// <summary>
            /// Maps an initial to the finals that may follow it; z and zh, c and ch, s and sh share
            /// a table. Any other string, such as a vowel or an apostrophe, returns null.
            /// </summary>
            static string[] getYunMuByShengMu(string shenmu)
            {
                string[] yunmu = null;
                switch (shenmu)
                {
                    case "b":
                        yunmu = yunmuB;
                        break;
                    case "p":
                        yunmu = yunmuP;
                        break;
                    case "m":
                        yunmu = yunmuM;
                        break;
                    case "f":
                        yunmu = yunmuF;
                        break;
                    case "d":
                        yunmu = yunmuD;
                        break;
                    case "t":
                        yunmu = yunmuT;
                        break;
                    case "n":
                    case "l":
                        yunmu = yunmuNL;
                        break;
                    case "g":
                    case "k":
                    case "h":
                        yunmu = yunmuGKH;
                        break;
                    case "j":
                    case "q":
                    case "x":
                        yunmu = yunmuJQX;
                        break;
                    case "z":
                    case "zh":
                        yunmu = yunmuZ;
                        break;
                    case "c":
                    case "ch":
                        yunmu = yunmuC;
                        break;
                    case "s":
                    case "sh":
                        yunmu = yunmuS;
                        break;
                    case "r":
                        yunmu = yunmuR;
                        break;
                    case "y":
                        yunmu = yunmuY;
                        break;
                    case "w":
                        yunmu = yunmuW;
                        break;
                    default:
                        break;
                }
                return yunmu;
            }
        }
    }
}
