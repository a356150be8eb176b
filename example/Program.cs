/*
 * Builds a small in-memory DataSet shaped like the report's tables and prints what Helper returns
 * for a few lookups. SDDAT rows hold coded descriptions, keyed by table number (SDSA) and a
 * fixed-width key (SDKEY). HRSTAMM rows hold staff names by id. Chinese text is stored the way the
 * tables deliver it, so the output shows whether a lookup decodes it.
 */
namespace WPFExcelReport.Helpers.Example
{
    using System;
    using System.Data;
    using System.Text;

    // Looks up a few coded texts and a staff name in a small DataSet, as the report program does.
    class Program
    {
        static void Main()
        {
            // Table text arrives as GB2312 bytes read as single-byte chars.
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            // ISO-8859-1 maps each byte to exactly one char, so GB2312 bytes turned into a string
            // this way can be recovered byte for byte.
            Encoding gb2312 = Encoding.GetEncoding("gb2312");

            DataSet ds = new DataSet();
            DataTable sddat = ds.Tables.Add("SDDAT");
            sddat.Columns.Add("SDSA");
            sddat.Columns.Add("SDKEY");
            sddat.Columns.Add("SDDATEN");
            // SDKEY is "00", the code padded to 21 chars, then the suffix "V": "RED" gives a
            // 24-char key. SDDATEN is a leading space, then the text, padded to 30.
            sddat.Rows.Add("0312", "00" + "RED".PadRight(21) + "V", " Bright red".PadRight(30));
            sddat.Rows.Add("0312", "00" + "BLU".PadRight(21) + "V", " Navy blue".PadRight(30));
            sddat.Rows.Add("0189", "00" + "A1".PadRight(21) + "V", (" " + latin1.GetString(gb2312.GetBytes("一等品"))).PadRight(30));

            DataTable hr = ds.Tables.Add("HRSTAMM");
            hr.Columns.Add("HRBENID");
            hr.Columns.Add("HRNNAME");
            hr.Rows.Add("001", latin1.GetString(gb2312.GetBytes("王小明")));
            hr.Rows.Add("002", "Smith   ");

            Console.WriteLine("Colour RED:    " + Helper.Get0312V(ds, "RED"));
            // No GRN row exists, so this line prints what Get0312V returns on a miss.
            Console.WriteLine("Colour GRN:    " + Helper.Get0312V(ds, "GRN"));
            Console.WriteLine("Quality A1:    " + Helper.GetQATerm(ds, "A1"));
            Console.WriteLine("Staff 001:     " + Helper.GetHRName(ds, "001"));
            Console.WriteLine("Staff 002:     " + Helper.GetHRName(ds, "002"));
            // An eight-char yyyyMMdd string; the tests expect day.month.two-digit-year.
            Console.WriteLine("Date 20261213: " + Helper.GeStrDate("20261213"));
            Console.WriteLine("IN list:       " + Helper.ParseSectionStr("RED;BLU"));
        }
    }
}
