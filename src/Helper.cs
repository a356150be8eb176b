/*
 * Static helpers for a WPF report program, with no shared state between calls. Most methods look
 * up display text in the "SDDAT" table of a DataSet. They pick rows by an "SDSA" code and a
 * fixed-width key built from the caller's value, take a slice of "SDDATEN" from the last matching
 * row, and fall back to the input when nothing matches. Many of them then pass the text through
 * GetGB2312Value. Left and Right do the padding and cutting behind those keys and behind the
 * numbered strings. The remaining helpers format dates and roll numbers, gather text lines into
 * one row per index, and render visuals to PNG-backed bitmaps.
 */
namespace WPFExcelReport.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    public static class Helper
    {
        /// <summary>
        /// Recomputed on every read from the executing assembly's file location, so it names the
        /// folder that holds the assembly, not the process's current directory.
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
        }

        public static string GetFullQualifedFileName(string fileName)
        {
            // Only a path starting with ".\" is rebased onto the application folder.
            if (fileName.StartsWith(".\\"))
            {
                // For example ".\\layout.xlsx" becomes ApplicationPath joined with "layout.xlsx";
                // relative paths without that prefix are left for the caller's current directory
                // to resolve.
                return System.IO.Path.Combine(ApplicationPath, fileName.Remove(0, 2));
            }
            return fileName;
        }
        /// <summary>
        /// Ensures root exists, then root\sub, creating each when missing, and returns the combined
        /// path.
        /// </summary>
        public static string CheckDirectory(string root,string sub)
        {
            string result = root;
            if (!Directory.Exists(root))
            {
                Directory.CreateDirectory(root);
            }
            if (!Directory.Exists(root))
            {
                // If root still cannot be seen after creation, sub is neither created nor
                // appended, so the caller gets root back.
                return root; 
            }
            if (!result.EndsWith("\\"))
            {
                result += "\\";
            }
            result = Path.Combine(result, sub);
            if (!Directory.Exists(result))
            {
                Directory.CreateDirectory(result);
            }
            return result;
        }

        public static string GeStrDate(string src)
        {
            string Result = "";
            if (src.Trim().Length != 8)
            {
                Result = src;
            }
            else
            {
                // An 8-char "yyyyMMdd" becomes "dd.MM.yy", e.g. "20240315" to "15.03.24"; any
                // other length is returned unchanged. Surrounding spaces are ignored.
                src = src.Trim();
                Result = src.Substring(6, 2) + "." + src.Substring(4, 2) + "." +
                    src.Substring(2, 2);
            }
            return Result;
        }

        /// <summary>
        /// Wraps each ";"-separated entry in single quotes and joins them with commas, e.g. "A;B"
        /// gives "'A','B'". An empty input still yields one entry, "''".
        /// </summary>
        public static string ParseSectionStr(string sections)
        {
            string result = "";
            string[] arrayStr = sections.Split(';');
            foreach (var key in arrayStr)
            {
                result += "'" + key + "',";
            }
            // The "***" marker lets the Replace drop only the final comma, because just the last
            // "," is directly followed by "***".
            result += "***";
            result = result.Replace(",***", "");
            return result;
        }

        /// <summary>
        /// Finds the largest pos value among rows whose kf column equals key, adds 10, and returns
        /// it as a three-digit string.
        /// </summary>
        public static string GetMaxRowNum(DataTable tb, string kf, string key,string pos)
        {
            string posnum = "";
            var posMax = tb.AsEnumerable().Where(row => row[kf].ToString() == key)
                  .Select(row => row[pos])
                  .Max();
            // Max over the boxed column values returns null when no row matches, so the first
            // position for a new key becomes 10.
            if (posMax == null) posMax = 0;
            // Example: a maximum of 20 gives "000" + "30", and Right keeps "030"; with no rows the
            // result is "010".
            posnum = Right("000" + (Convert.ToInt64(posMax.ToString()) + 10).ToString(), 3);
            return posnum;
        }

        /// <summary>
        /// Pads key to 23 characters and prefixes "00". Both sides are trimmed before comparing, so
        /// trailing blanks in SDKEY do not matter here, unlike the exact-match lookups below.
        /// </summary>
        public static string GetQPTerm(DataSet dsSource, string key)
        {
            string KEY = "00" + Left((key + "                                           "), 23);
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString()=="0477" && p["SDKEY"].ToString().Trim()==KEY.Trim()
                          select p;
            // If several rows match, the last one wins. SDDATEN must have at least 51 characters,
            // or Substring(1, 50) throws.
            foreach (DataRow dwTemp in matches)
            {
                key = dwTemp["SDDATEN"].ToString().Substring(1, 50).Trim();
            }
            return GetGB2312Value(key).Trim();
        }
        /// <summary>
        /// Builds a 24-character key: "00", then key padded or cut to 21 characters, then "V".
        /// SDKEY must equal it exactly. The text is characters 1 to 20 of SDDATEN from the last
        /// match, otherwise the key unchanged, with no GB2312 conversion.
        /// </summary>
        public static string Get0312V(DataSet dsSource, string key)
        {
            string KEY = "";
            string   Result= key;
            KEY = "00" + (key + "                                     ").Substring(0, 21)  + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0312" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                Result   = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            return Result;
        }

        /// <summary>
        /// Same lookup as Get0312V, under SDSA "0196".
        /// </summary>
        public static string Get0196V(DataSet dsSource, string key)
        {
            string KEY = "";
            string Result = key;
            KEY = "00" + (key + "                                     ").Substring(0, 21) + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0196" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            return Result;
        }
        /// <summary>
        /// Same lookup as Get0312V, under SDSA "0178".
        /// </summary>
        public static string Get0178V(DataSet dsSource, string key)
        {
            string KEY = "";
            string Result = key;
            KEY = "00" + (key + "                                     ").Substring(0, 21) + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0178" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            return Result;
        }

        /// <summary>
        /// Same lookup as Get0312V, under SDSA "0255"; GetAddTerm starts with this lookup and adds
        /// a fallback and GB2312 conversion.
        /// </summary>
        public static string Get0255V(DataSet dsSource, string key)
        {
            string KEY = "";
            string Result = key;
            KEY = "00" + (key + "                                     ").Substring(0, 21) + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0255" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            return Result;
        }
        /// <summary>
        /// Same lookup as Get0312V, under SDSA "0649".
        /// </summary>
        public static string Get0649V(DataSet dsSource, string key)
        {
            string KEY = "";
            string Result = key;
            KEY = "00" + (key + "                                     ").Substring(0, 21) + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0649" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            return Result;
        }
        /// <summary>
        /// Same key and slice as Get0312V, under SDSA "0114". The input key itself is overwritten
        /// with the match, so it doubles as the fallback.
        /// </summary>
        public static string GetMukeup(DataSet dsSource, string key)
        {
            string KEY = "00" + (key + "                                     ").Substring(0, 21) + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0114" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                key = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            return key;
        }
        /// <summary>
        /// Same lookup under SDSA "0189", but the result, found or not, is passed through
        /// GetGB2312Value and is not trimmed afterwards.
        /// </summary>
        public static string GetQATerm(DataSet dsSource, string key)
        {
            string KEY = "00" + (key + "                                     ").Substring(0, 21) + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0189" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                key = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            return GetGB2312Value(key);
        }

        /// <summary>
        /// Looks up SDSA "0243" in up to three steps: the "V"-suffixed key, then the "E"-suffixed
        /// key, then the raw key. The chosen text is converted through GetGB2312Value.
        /// </summary>
        public static string GetDiscountTerm(DataSet dsSource, string key)
        {
            string Result = "";
            string KEY = "";
            KEY = "00" + (key + "                                     ").Substring(0, 21) + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0243" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            // The second query runs only when the "V" pass found nothing or only blanks, so a "V"
            // entry always takes precedence over an "E" entry.
            if (Result.Trim() == "")
            {
                KEY = "00" + (key + "                                     ").Substring(0, 21) + "E";
                matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0243" && p["SDKEY"].ToString() == KEY
                          select p;
                foreach (DataRow dwTemp in matches)
                {
                    Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
                }
            }
            // When neither suffix matches, the untrimmed input key is what gets converted and
            // returned.
            if (Result.Trim() == "") Result = key;
            return GetGB2312Value(Result);
        }

        /// <summary>
        /// Same "V", then "E", then raw-key chain as GetDiscountTerm, under SDSA "0255".
        /// </summary>
        public static string GetAddTerm(DataSet dsSource, string key)
        {
            string Result = "";
            string KEY = "";
            KEY = "00" + (key + "                                     ").Substring(0, 21) + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0255" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            if (Result.Trim() == "")
            {
                KEY = "00" + (key + "                                     ").Substring(0, 21) + "E";
                matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() =="0255" && p["SDKEY"].ToString() == KEY
                          select p;
                foreach (DataRow dwTemp in matches)
                {
                    Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
                }
            }
            if (Result.Trim() == "") Result = key;
            return GetGB2312Value(Result);
        }
        /// <summary>
        /// Same "V", then "E", then raw-key chain as GetDiscountTerm, under SDSA "0241".
        /// </summary>
        public static string GetDelTerm(DataSet dsSource, string key)
        {
            string Result = "";
            string KEY = "";
            KEY = "00" + (key + "                                     ").Substring(0, 21) + "V";
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0241" && p["SDKEY"].ToString() == KEY
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
            }
            if (Result.Trim() == "")
            {
                KEY = "00" + (key + "                                     ").Substring(0, 21) + "E";
                matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString() == "0241" && p["SDKEY"].ToString() == KEY
                          select p;
                foreach (DataRow dwTemp in matches)
                {
                    Result = dwTemp["SDDATEN"].ToString().Substring(1, 20).Trim();
                }
            }
            if (Result.Trim() == "") Result = key;
            return GetGB2312Value(Result);
        }

        /// <summary>
        /// Key matching is the same as in GetQPTerm, but under SDSA "0734". The value is 10
        /// characters starting at offset 51 of SDDATEN, so that column needs at least 61
        /// characters.
        /// </summary>
        public static string GetWeave(DataSet dsSource, string key)
        {
            string KEY = "00" + Left((key + "                                           "), 23);
            var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                          where p["SDSA"].ToString()=="0734" && p["SDKEY"].ToString().Trim()==KEY.Trim()
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                key = dwTemp["SDDATEN"].ToString().Substring(51, 10).Trim();
            }
            return GetGB2312Value(key).Trim();
        }

        /// <summary>
        /// Matches HRBENID against key, both trimmed, in the "HRSTAMM" table. It returns the first
        /// 6 characters of HRNNAME from the last match, which needs at least 6 characters, or else
        /// the key, after GB2312 conversion.
        /// </summary>
        public static string GetHRName(DataSet dsSource, string key)
        {
            var matches = from p in dsSource.Tables["HRSTAMM"].AsEnumerable()
                          where p["HRBENID"].ToString().Trim() == key.Trim()
                          select p;
            foreach (DataRow dwTemp in matches)
            {
                key = dwTemp["HRNNAME"].ToString().Substring(0, 6).Trim();
            }
            return GetGB2312Value(key).Trim();
        }

        /// <summary>
        /// Walks up to 8 numbered slot pairs, VAAGESANT1..8 for the percentage and VAAGESBEZ1..8
        /// for the name code. Each name code is replaced by up to 40 characters of its SDSA "0013"
        /// text when one exists.
        /// </summary>
        public static string GetCompositionVA(DataSet dsSource, DataRow dwVA07)
        {
            string Result = "";
            for (int i = 1; i < 9; i++)
            {
                string str1 = dwVA07["VAAGESANT" + i].ToString();
                string str2 = dwVA07["VAAGESBEZ" + i].ToString();
                // The first slot with percentage "000" or a blank name ends the list, so any later
                // slots are ignored.
                if (str1.Trim() == "000" || str2.Trim() == "") break;
                string key = "00" + Left(str2 + "                                               ", 21) + "V";
                var matches = from p in dsSource.Tables["SDDAT"].AsEnumerable()
                              where p["SDSA"].ToString()=="0013" && p["SDKEY"].ToString()==key
                              select p;
                foreach (DataRow dwTemp in matches)
                {
                    str2 = dwTemp["SDDATEN"].ToString().Substring(1, 40).Trim();
                }
                // Convert.ToInt16 drops leading zeros, and entries are appended with no separator.
                // For example "065"/COTTON and "035"/SILK give "65%COTTON35%SILK".
                Result += Convert.ToInt16(str1.Trim()) + "%" + str2.Trim();
            }
            return Result;
        }
        /// <summary>
        /// Builds one row per distinct TXTISIND value, in first-seen order, using the schema of
        /// dwTarget's table. The successive TXTKTEXT lines of each index are spread across columns
        /// TXT010, TXT020 and onward, and the rows are returned inside a new DataSet.
        /// </summary>
        public static DataSet ConvertTXT(DataTable tbTXT, DataRow dwTarget)
        {
            DataSet Result = new DataSet();
            Dictionary<string, int> dc = new Dictionary<string, int>();
            string lastIndex = "";
            string TXTISIND = "";    // P001
            string TXTNUM = "";      // 3710
            DataRow dwNew = null;
            // Clone copies only the columns, so tbNew starts empty. It must contain TXTIPIND and
            // the TXTnnn columns for values to land.
            DataTable tbNew = dwTarget.Table.Clone();
            int lineNum = 1;
            foreach (DataRow row in tbTXT.Rows)
            {
                TXTISIND = row["TXTISIND"].ToString();  // P001
                TXTNUM = row["TXTKPOS"].ToString();     // 3710
                // lastIndex is a ";"-joined list; whole entries are matched, so "01" is not "P01".
                if ((";" + lastIndex).Contains(";" + TXTISIND + ";") == false)
                {
                    lastIndex += TXTISIND + ";";
                    dwNew = tbNew.NewRow();
                    tbNew.Rows.Add(dwNew);
                    dwNew["TXTIPIND"] = TXTISIND;
                }
                else
                {
                    // For an index seen before, dwNew is pointed back at its existing row, so
                    // lines for one index may arrive interleaved with other indexes.
                    var matches = from p in tbNew.AsEnumerable()
                                  where p["TXTIPIND"].ToString() == TXTISIND
                                  select p;
                    foreach (DataRow dw in matches)
                    {
                        dwNew = dw;
                    }
                }
                // dc counts lines per index, so numbering restarts at 1 for each new TXTISIND no
                // matter how many rows came before.
                if (dc.ContainsKey(TXTISIND))
                {
                    lineNum = dc[TXTISIND];
                    lineNum += 1;
                    dc[TXTISIND] = lineNum;
                }
                else
                {
                    lineNum = 1;
                    dc.Add(TXTISIND, lineNum);
                }
                TXTNUM = Right("000" + lineNum.ToString() + "0", 3);
                // Lines whose TXTnnn column is absent from the target schema are silently dropped.
                if (tbNew.Columns.Contains("TXT" + TXTNUM))
                {
                    dwNew["TXT"+ TXTNUM] = row["TXTKTEXT"];
                }
            }
            // Merge copies tbNew into Result, which then holds a single table with the cloned
            // table's name.
            Result.Merge(tbNew);
            return Result;
        }
        /// <summary>
        /// Keeps the part from the first "-" onward, when the dash is not the first character, then
        /// drops leading characters up to the first digit 1-9. For example "A77-0045" gives "-0045"
        /// and then "45". A string with no digit 1-9, such as "0000", is only trimmed.
        /// </summary>
        public static string GetSubRollNum(string STKNR)
        {
            int len = STKNR.Length;
            int start = STKNR.IndexOf("-");
            if (start > 0)
            {
                STKNR = STKNR.Substring(start, len - start);
            }
            // A first non-zero digit at index 0 means nothing is cut, which is why a result like
            // "45" passes through unchanged.
            start = STKNR.IndexOfAny(new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9' });
            if (start > 0)
            {
                STKNR = STKNR.Substring(start);
            }
            return STKNR.Trim();
        }
        /// <summary>
        /// Removes the card number from the front of the roll number, then reduces the rest with
        /// GetSubRollNum. For example "C123-0007" with card "C123" gives "-0007" and then "7".
        /// </summary>
        public static string GetAbsRollNum(string STKNR, string cardno)
        {
            // Prefixing both strings with "*" ties the removal to the start of STKNR, since "*" +
            // cardno can match only at the prefix unless STKNR itself holds "*".
            STKNR = "*" + STKNR;
            cardno = "*" + cardno;
            STKNR = STKNR.Replace(cardno, "");
            STKNR = GetSubRollNum(STKNR);
            return STKNR.Trim();
        }

        /// <summary>
        /// Fills all four outputs from the local clock: a four-digit year, two-digit month and day,
        /// and date as yyyyMMdd.
        /// </summary>
        public static void GetDate(ref string date, ref string year, ref string month, ref string day)
        {
            DateTime d1 = System.DateTime.Now;
            year = d1.Year.ToString();
            month = Right("00" + d1.Month.ToString(), 2);
            day = Right("00" + d1.Day.ToString(), 2);
            date = year + month + day;
        }
        /// <summary>
        /// For an 8-character yyyyMMdd value, ignoring surrounding spaces, str1 becomes
        /// yyyy年MM月dd日, str2 becomes MM月dd日, and str3 becomes yyyy/MM/dd. Any other length copies
        /// src unchanged into all three.
        /// </summary>
        public static void GetSplitDate(ref string str1, ref string str2, ref string str3, string src)
        {
            if (src.Trim().Length != 8)
            {
                str1 = src;
                str2 = src;
                str3 = src;
            }
            else
            {
                src = src.Trim();
                str1 = src.Substring(0, 4) + "年" + src.Substring(4, 2) + "月" + src.Substring(6, 2) + "日";
                str3 = src.Substring(0, 4) + "/" + src.Substring(4, 2) + "/" + src.Substring(6, 2);
                str2 = src.Substring(4, 2) + "月" + src.Substring(6, 2) + "日";
            }
        }

        public static string GetComposition(string art, DataTable tbStueli)
        {
            string ip = "";
            string result = "";
            foreach (DataRow dwStueli in tbStueli.Rows)
            {
                // Collects column "B" from every row whose "C" equals art, joined by ";" with no
                // trailing separator; no such row gives an empty string.
                ip = dwStueli["C"].ToString().Trim();
                if (ip == art.Trim())
                {
                    result += dwStueli["B"].ToString().Trim() + ";";
                }
            }
            // The "***" marker is added only to a non-empty result, so Replace strips just the
            // final ";" and an empty result stays empty.
            if (result != "") result += "***";
            result = result.Replace(";***", "");
            return result;
        }
        /// <summary>
        /// Splits at the first ASCII or full-width colon into the text before it and the text after
        /// it. When there is no colon, or the colon is the first character, str1 and str2 keep
        /// whatever the caller passed in.
        /// </summary>
        public static void SplitString(ref string src, ref string str1, ref string str2)
        {
            int i = src.IndexOfAny(new char[] { ':', '：' });
            if (i > 0)
            {
                str1 = src.Substring(0, i);
                str2 = src.Substring(i + 1);
            }
        }

        /// <summary>
        /// Turns each character into one byte with ISO-8859-1, then decodes those bytes as GB2312.
        /// This rebuilds Chinese text whose GB2312 bytes were held one byte per character.
        /// Characters above U+00FF have no ISO-8859-1 byte and do not survive the round trip.
        /// </summary>
        public static string GetGB2312Value(string strSource)
        {
            byte[] sourceBytes;
            string strChinese = "";
            sourceBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(strSource);
            strChinese = Encoding.GetEncoding("gb2312").GetString(sourceBytes);
            return strChinese;
        }

        /// <summary>
        /// Same conversion as the string overload, applied to the nmField column of dwTemp.
        /// </summary>
        public static string GetGB2312Value(DataRow dwTemp, string nmField)
        {
            byte[] sourceBytes;
            string strChinese = "";
            sourceBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwTemp[nmField].ToString());
            strChinese = Encoding.GetEncoding("gb2312").GetString(sourceBytes);
            return strChinese;
        }

        public static string GetGB2312Value(string strSource, string nmField)
        {
            byte[] sourceBytes;
            string strChinese = "";
            sourceBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(strSource);
            strChinese = Encoding.GetEncoding("gb2312").GetString(sourceBytes);
            return strChinese;
        }

        /// <summary>
        /// Returns the last num characters. If Substring fails, for example when num exceeds the
        /// length, or for a null string, the exception is swallowed and str comes back unchanged.
        /// </summary>
        public static string Right(string str, int num)
        {
            try
            {
                int i = str.Length;
                str = str.Substring(i - num, num);
            }
            catch (Exception)
            {
            }
            return str;
        }

        /// <summary>
        /// Pads with 80 spaces and then cuts to num characters, so shorter inputs are right-filled
        /// with spaces. The lookup keys above rely on this fixed width.
        /// </summary>
        public static string Left(string str, int num)
        {
            int i = str.Length;
            str = str + "                                                                                ";
            str = str.Substring(0, num);
            return str;
        }
        /// <summary>
        /// Renders visualSrc at its own size and asks the decoder to scale it to visualDest's
        /// current ActualWidth and ActualHeight, truncated to whole pixels.
        /// </summary>
        public static BitmapImage PngBitmap(Visual visualSrc, Visual visualDest)
        {
            int widthDest = (int)(double)visualDest.GetValue(FrameworkElement.ActualWidthProperty);
            int heightDest = (int)(double)visualDest.GetValue(FrameworkElement.ActualHeightProperty);
            return PngBitmap(visualSrc, widthDest, heightDest);
        }
        
        /// <summary>
        /// Renders the visual at 96 dpi at its actual size and encodes it as PNG into memory. It
        /// then decodes that PNG into a BitmapImage, scaled to widthDest by heightDest unless
        /// widthDest is 0.
        /// </summary>
        public static BitmapImage PngBitmap(Visual visual, int widthDest, int heightDest)
        {
            int width = (int)(double)visual.GetValue(FrameworkElement.ActualWidthProperty);
            int height = (int)(double)visual.GetValue(FrameworkElement.ActualHeightProperty);
            // The render size comes from ActualWidth and ActualHeight cast to int, so fractional
            // sizes are truncated.
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(width, height, 96d, 96d, PixelFormats.Default);
            renderTargetBitmap.Render(visual);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
            MemoryStream ms = new MemoryStream();
            encoder.Save(ms);
            ms.Position = 0;

            BitmapImage resultBitmapImage = new BitmapImage();
            resultBitmapImage.BeginInit();
            // The stream is rewound after Save so BitmapImage reads the PNG from its start; it
            // is not disposed here.
            resultBitmapImage.StreamSource = ms;

            // A width of 0 keeps the rendered size. Otherwise both decode dimensions are set, so
            // the image is scaled to exactly widthDest by heightDest, even if that changes its
            // proportions.
            if (widthDest != 0)
            {
                resultBitmapImage.DecodePixelWidth = widthDest;
                resultBitmapImage.DecodePixelHeight = heightDest;
            }

            resultBitmapImage.EndInit();
            return resultBitmapImage;
        }
    }
}
