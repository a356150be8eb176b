/*
 * xUnit tests that build small DataTables by hand in the report's layouts and check the strings
 * Helper returns. The SDDAT, HRSTAMM, TXT and composition fixtures are built through the helpers
 * Gb, Key, Sddat and Daten. Chinese fixtures are stored as GB2312 bytes in Latin-1 chars. Each
 * assertion therefore also shows whether a lookup returns decoded text or the raw stored form.
 */
namespace WPFExcelReport.Helpers.Tests
{
    using System;
    using System.Data;
    using System.IO;
    using System.Text;
    using Xunit;

    public class HelperTests
    {
        // Chinese text as it arrives from the tables: GB2312 bytes read as single-byte chars.
        static string Gb(string text)
        {
            // Latin-1 gives one char per GB2312 byte, so a two-char Chinese word becomes four
            // chars.
            return Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes(text));
        }

        static string Key(string key, string suffix)
        {
            // Key("K", "V") gives "00K", 20 spaces, then "V": 24 chars. The suffix is "V" for the
            // main entry or "E" for the fallback entry.
            return "00" + key.PadRight(21) + suffix;
        }

        /// <summary>
        /// Arguments are flat triples of SDSA, SDKEY, SDDATEN. A count that is not a multiple of
        /// three throws on i + 1 or i + 2. No arguments gives an empty SDDAT table.
        /// </summary>
        static DataSet Sddat(params string[] sdsaKeyDaten)
        {
            DataSet ds = new DataSet();
            DataTable tb = ds.Tables.Add("SDDAT");
            tb.Columns.Add("SDSA");
            tb.Columns.Add("SDKEY");
            tb.Columns.Add("SDDATEN");
            for (int i = 0; i < sdsaKeyDaten.Length; i += 3)
            {
                tb.Rows.Add(sdsaKeyDaten[i], sdsaKeyDaten[i + 1], sdsaKeyDaten[i + 2]);
            }
            return ds;
        }

        // SDDATEN: one leading char, then the description, padded to the width a lookup cuts.
        static string Daten(string text, int width = 61)
        {
            // Daten("") gives 61 spaces, a row that exists but has a blank description.
            return (" " + text).PadRight(width);
        }

        [Fact]
        public void PathsRebaseDotBackslashOntoTheApplicationFolder()
        {
            // ApplicationPath is the folder of the assembly that contains Helper.
            Assert.Equal(Path.GetDirectoryName(typeof(Helper).Assembly.Location), Helper.ApplicationPath);
            // Only a leading ".\" is replaced by the application folder; an absolute path comes
            // back unchanged.
            Assert.Equal(Path.Combine(Helper.ApplicationPath, "tpl\\r.xls"), Helper.GetFullQualifedFileName(".\\tpl\\r.xls"));
            Assert.Equal("C:\\r\\a.xls", Helper.GetFullQualifedFileName("C:\\r\\a.xls"));
        }

        [Fact]
        public void PathsNotStartingWithDotBackslashComeBackAsGiven()
        {
            // Neither "..\" nor a ".\" inside the path triggers rebasing.
            Assert.Equal("..\\tpl\\r.xls", Helper.GetFullQualifedFileName("..\\tpl\\r.xls"));
            Assert.Equal("C:\\r\\.\\a.xls", Helper.GetFullQualifedFileName("C:\\r\\.\\a.xls"));
        }

        [Fact]
        public void CheckDirectoryCreatesRootAndSubFolder()
        {
            // The Guid in "N" format makes each run's folder unique. The finally block deletes it
            // recursively even when an assertion fails.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                string result = Helper.CheckDirectory(root, "sub");
                Assert.True(Directory.Exists(result));
                Assert.True(Directory.Exists(Path.Combine(root, "sub")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        static string[] SplitDate(string src)
        {
            string s1 = "", s2 = "", s3 = "";
            // GetSplitDate returns its three forms only through ref arguments, so this wrapper
            // gathers them into an array.
            Helper.GetSplitDate(ref s1, ref s2, ref s3, src);
            return new[] { s1, s2, s3 };
        }

        [Fact]
        public void DatesOfEightCharsAreFormatted()
        {
            // Day, month and the last two digits of the year, joined by dots.
            Assert.Equal("15.03.24", Helper.GeStrDate("20240315"));
            Assert.Equal(new[] { "2026年12月13日", "12月13日", "2026/12/13" }, SplitDate("20261213"));

            string date = "", year = "", month = "", day = "";
            Helper.GetDate(ref date, ref year, ref month, ref day);
            // GetDate fills all four values from the current date, and year, month and day
            // concatenate back to the full date.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), date);
            Assert.Equal(date, year + month + day);
        }

        [Fact]
        public void DatesOfOtherLengthsComeBackAsGiven()
        {
            // The seven-char "2024315" fails the eight-char check, so all three outputs are the
            // input as given.
            Assert.Equal("2024-3-15", Helper.GeStrDate("2024-3-15"));
            Assert.Equal(new[] { "2024315", "2024315", "2024315" }, SplitDate("2024315"));
        }

        [Fact]
        public void DatesAreCutFromTheTrimmedText()
        {
            // " 20261213" has nine chars but is trimmed to eight before cutting, so it is still
            // formatted.
            Assert.Equal("13.12.26", Helper.GeStrDate(" 20261213"));
            Assert.Equal(new[] { "2026年12月13日", "12月13日", "2026/12/13" }, SplitDate(" 20261213"));
        }

        [Fact]
        public void ParseSectionStrBuildsAnInList()
        {
            // Each ';' item is quoted and the items are joined by commas. Empty input yields one
            // empty quoted item rather than an empty string.
            Assert.Equal("'a','b'", Helper.ParseSectionStr("a;b"));
            Assert.Equal("''", Helper.ParseSectionStr(""));
        }

        [Fact]
        public void GetMaxRowNumGivesHighestPlusTen()
        {
            DataTable tb = new DataTable();
            tb.Columns.Add("KF");
            tb.Columns.Add("POS");
            tb.Rows.Add("A", "010");
            tb.Rows.Add("A", "020");
            tb.Rows.Add("B", "050");
            // The A rows have 010 and 020, so 20 + 10 = 30 gives "030"; the B row is ignored. With
            // no C rows the result is 0 + 10, three digits: "010".
            Assert.Equal("030", Helper.GetMaxRowNum(tb, "KF", "A", "POS"));
            Assert.Equal("010", Helper.GetMaxRowNum(tb, "KF", "C", "POS"));
        }

        [Fact]
        public void CodedTermsAreLookedUp()
        {
            // Most tables share key K with suffix V. 0477 uses a short key with trailing spaces
            // and no suffix. 0734 puts the weave text after 51 spaces in a 10-char field.
            DataSet ds = Sddat(
                "0312", Key("K", "V"), Daten("T0312"),
                "0196", Key("K", "V"), Daten("T0196"),
                "0178", Key("K", "V"), Daten("T0178"),
                "0255", Key("K", "V"), Daten(Gb("附加")),
                "0649", Key("K", "V"), Daten("T0649"),
                "0114", Key("K", "V"), Daten("T0114"),
                "0189", Key("K", "V"), Daten(Gb("质量")),
                "0243", Key("K", "V"), Daten(Gb("折扣")),
                "0241", Key("K", "V"), Daten(Gb("扣除")),
                "0477", "00PAY30       ", Daten(Gb("三十天")),
                "0734", "00W1", new string(' ', 51) + Gb("平纹").PadRight(10));
            Assert.Equal("T0312", Helper.Get0312V(ds, "K"));
            Assert.Equal("T0196", Helper.Get0196V(ds, "K"));
            Assert.Equal("T0178", Helper.Get0178V(ds, "K"));
            // Get0255V returns the raw Latin-1 form, while GetAddTerm, also on table 0255, returns
            // decoded text.
            Assert.Equal(Gb("附加"), Helper.Get0255V(ds, "K"));
            Assert.Equal("T0649", Helper.Get0649V(ds, "K"));
            Assert.Equal("T0114", Helper.GetMukeup(ds, "K"));
            Assert.Equal("质量", Helper.GetQATerm(ds, "K"));
            Assert.Equal("折扣", Helper.GetDiscountTerm(ds, "K"));
            Assert.Equal("附加", Helper.GetAddTerm(ds, "K"));
            Assert.Equal("扣除", Helper.GetDelTerm(ds, "K"));
            Assert.Equal("三十天", Helper.GetQPTerm(ds, "PAY30"));
            Assert.Equal("平纹", Helper.GetWeave(ds, "W1"));
            // A key with no row comes back as the lookup result.
            Assert.Equal("NOPE", Helper.Get0312V(ds, "NOPE"));
        }

        [Fact]
        public void TermsFallBackToTheEKeyThenToTheKey()
        {
            // For 0243 the V row exists but is blank, so the E row is used. 0255 and 0241 have
            // only E rows.
            DataSet ds = Sddat(
                "0243", Key("K", "V"), Daten(""),
                "0243", Key("K", "E"), Daten("E0243"),
                "0255", Key("K", "E"), Daten("E0255"),
                "0241", Key("K", "E"), Daten("E0241"));
            Assert.Equal("E0243", Helper.GetDiscountTerm(ds, "K"));
            Assert.Equal("E0255", Helper.GetAddTerm(ds, "K"));
            Assert.Equal("E0241", Helper.GetDelTerm(ds, "K"));
            // With neither a V nor an E row, the key itself is returned.
            Assert.Equal("X", Helper.GetDiscountTerm(ds, "X"));
            Assert.Equal("X", Helper.GetAddTerm(ds, "X"));
            Assert.Equal("X", Helper.GetDelTerm(ds, "X"));
        }

        [Fact]
        public void PaddedKeyLookupsReturnTheKeyGivenOnAMiss()
        {
            // An empty SDDAT table makes every padded-key lookup miss.
            DataSet ds = Sddat();
            Assert.Equal("NOPE", Helper.GetMukeup(ds, "NOPE"));
            Assert.Equal("NOPE", Helper.GetQATerm(ds, "NOPE"));
            Assert.Equal("PAY99", Helper.GetQPTerm(ds, "PAY99"));
            Assert.Equal("W9", Helper.GetWeave(ds, "W9"));
        }

        [Fact]
        public void GetHRNameDecodesTheFirstSixChars()
        {
            DataSet ds = new DataSet();
            DataTable tb = ds.Tables.Add("HRSTAMM");
            tb.Columns.Add("HRBENID");
            tb.Columns.Add("HRNNAME");
            // Three Chinese chars are six stored bytes, so decoding the first six chars drops
            // "XYZ". The id " 007 " is trimmed before it is matched against "007".
            tb.Rows.Add("007", Gb("张三丰") + "XYZ");
            Assert.Equal("张三丰", Helper.GetHRName(ds, " 007 "));
            Assert.Equal("999", Helper.GetHRName(ds, "999"));
        }

        [Fact]
        public void GetCompositionVAStopsAtZeroShare()
        {
            DataSet ds = Sddat("0013", Key("CO", "V"), Daten("COTTON"));
            DataTable tb = new DataTable();
            // Eight share/code column pairs; the columns not set stay DBNull.
            for (int i = 1; i < 9; i++)
            {
                tb.Columns.Add("VAAGESANT" + i);
                tb.Columns.Add("VAAGESBEZ" + i);
            }
            DataRow row = tb.NewRow();
            row["VAAGESANT1"] = "050"; row["VAAGESBEZ1"] = "CO";
            row["VAAGESANT2"] = "050"; row["VAAGESBEZ2"] = "PES";
            row["VAAGESANT3"] = "000"; row["VAAGESBEZ3"] = "CO";
            // "050" loses its leading zero and becomes "50%". CO resolves through table 0013 to
            // COTTON, while PES has no row and is kept as the code. The "000" share ends the list,
            // so the third CO is not added.
            Assert.Equal("50%COTTON50%PES", Helper.GetCompositionVA(ds, row));
        }

        [Fact]
        public void GetCompositionJoinsTheArticlesRows()
        {
            DataTable tb = new DataTable();
            tb.Columns.Add("B");
            tb.Columns.Add("C");
            tb.Rows.Add("Y1", "ART");
            tb.Rows.Add("Y2", "OTHER");
            tb.Rows.Add("Y3", " ART ");
            // Column C is compared after trimming, so " ART " matches. The matching B values are
            // joined by ';'.
            Assert.Equal("Y1;Y3", Helper.GetComposition("ART", tb));
        }

        [Fact]
        public void GetCompositionOfAnArticleWithNoRowsIsEmpty()
        {
            DataTable tb = new DataTable();
            tb.Columns.Add("B");
            tb.Columns.Add("C");
            tb.Rows.Add("Y2", "OTHER");
            Assert.Equal("", Helper.GetComposition("ART", tb));
        }

        /// <summary>
        /// Arguments are (index, text) pairs with an empty TXTKPOS. ConvertTXT receives a blank row
        /// of the target layout and returns a DataSet holding a "TXT" table.
        /// </summary>
        static DataTable ConvertTxt(params string[] indexText)
        {
            DataTable txt = new DataTable();
            txt.Columns.Add("TXTISIND");
            txt.Columns.Add("TXTKPOS");
            txt.Columns.Add("TXTKTEXT");
            for (int i = 0; i < indexText.Length; i += 2)
            {
                txt.Rows.Add(indexText[i], "", indexText[i + 1]);
            }
            DataTable target = new DataTable("TXT");
            foreach (string column in new[] { "TXTIPIND", "TXT010", "TXT020", "TXT030" })
            {
                target.Columns.Add(column);
            }
            return Helper.ConvertTXT(txt, target.NewRow()).Tables["TXT"];
        }

        static string Joined(DataRow row)
        {
            return row["TXTIPIND"] + ":" + row["TXT010"] + "," + row["TXT020"] + "," + row["TXT030"];
        }

        [Fact]
        public void ConvertTXTFoldsLinesIntoOneRowPerIndex()
        {
            // Lines of the same index fill TXT010, TXT020 and TXT030 in order, and unfilled
            // columns stay empty. Rows keep the order in which each index first appears.
            DataTable result = ConvertTxt("P01", "a1", "P02", "b1", "P01", "a2");
            Assert.Equal(2, result.Rows.Count);
            Assert.Equal("P01:a1,a2,", Joined(result.Rows[0]));
            Assert.Equal("P02:b1,,", Joined(result.Rows[1]));
        }

        [Fact]
        public void ConvertTXTKeepsAnIndexThatEndsAnotherApart()
        {
            // "01" is the tail of "P01" but gets its own row, so indexes are compared whole.
            DataTable result = ConvertTxt("P01", "a1", "01", "b1", "P01", "a2", "01", "b2", "01", "b3");
            Assert.Equal(2, result.Rows.Count);
            Assert.Equal("P01:a1,a2,", Joined(result.Rows[0]));
            Assert.Equal("01:b1,b2,b3", Joined(result.Rows[1]));
        }

        [Fact]
        public void RollNumbersDropPrefixAndLeadingZeros()
        {
            // The part after '-' is kept, and "003" loses its leading zeros.
            Assert.Equal("3", Helper.GetSubRollNum("A12-003"));
            // "1234007" minus the prefix "1234" is "007", giving "7". In "5123" the "12" is not at
            // the start, so the number comes back whole.
            Assert.Equal("7", Helper.GetAbsRollNum("1234007", "1234"));
            Assert.Equal("5123", Helper.GetAbsRollNum("5123", "12"));
        }

        [Fact]
        public void SplitStringSplitsAtTheFirstColon()
        {
            string s1 = "", s2 = "", src = "Name:Li:X";
            // Only the first ':' splits, so the second part keeps ":X".
            Helper.SplitString(ref src, ref s1, ref s2);
            Assert.Equal(new[] { "Name", "Li:X" }, new[] { s1, s2 });
            // The full-width colon also splits.
            src = "名称：李";
            Helper.SplitString(ref src, ref s1, ref s2);
            Assert.Equal(new[] { "名称", "李" }, new[] { s1, s2 });
            src = "none";
            Helper.SplitString(ref src, ref s1, ref s2);
            // With no colon the outputs are not cleared and keep their earlier values.
            Assert.Equal(new[] { "名称", "李" }, new[] { s1, s2 });
        }

        [Fact]
        public void GB2312ValueOverloadsDecode()
        {
            DataTable tb = new DataTable();
            tb.Columns.Add("F");
            DataRow row = tb.Rows.Add(Gb("中文"));
            // All three overloads decode: a plain string, a row plus column name, and a string
            // plus an extra argument.
            Assert.Equal("中文", Helper.GetGB2312Value(Gb("中文")));
            Assert.Equal("中文", Helper.GetGB2312Value(row, "F"));
            Assert.Equal("中文", Helper.GetGB2312Value(Gb("中文"), "F"));
        }

        [Fact]
        public void LeftPadsAndRightKeepsShortStrings()
        {
            // Left pads on the right to the given length. Right takes the last n chars, and a
            // shorter string is returned as is.
            Assert.Equal("ab  ", Helper.Left("ab", 4));
            Assert.Equal("def", Helper.Right("abcdef", 3));
            Assert.Equal("ab", Helper.Right("ab", 5));
        }
    }
}
