/*
 * Excel stand-in: A1 reference helpers (column letters, addresses of areas, parsing of addresses such as
 * "$A$1:B2,D4", "'My Sheet'!A:A", "3:5") and the A1 tokenizer behind Application.ConvertFormula, which
 * makes every reference of a formula absolute or relative and leaves quoted text alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ExcelStandIn
{
    /// <summary>A rectangle of cells, 1-based and inclusive.</summary>
    public struct Rect
    {
        public int R1, C1, R2, C2;

        public Rect(int r1, int c1, int r2, int c2)
        {
            R1 = Math.Min(r1, r2); C1 = Math.Min(c1, c2); R2 = Math.Max(r1, r2); C2 = Math.Max(c1, c2);
        }

        public int Rows { get { return R2 - R1 + 1; } }
        public int Cols { get { return C2 - C1 + 1; } }
        public bool WholeRows { get { return C1 == 1 && C2 == A1.MaxCol; } }
        public bool WholeColumns { get { return R1 == 1 && R2 == A1.MaxRow; } }

        public bool Contains(int r, int c) { return r >= R1 && r <= R2 && c >= C1 && c <= C2; }

        public static Rect? Intersect(Rect a, Rect b)
        {
            int r1 = Math.Max(a.R1, b.R1), c1 = Math.Max(a.C1, b.C1), r2 = Math.Min(a.R2, b.R2), c2 = Math.Min(a.C2, b.C2);
            if (r1 > r2 || c1 > c2) return null;
            return new Rect(r1, c1, r2, c2);
        }
    }

    public static class A1
    {
        public const int MaxRow = 1048576;
        public const int MaxCol = 16384;

        public static string ColumnLetters(int col)
        {
            var sb = new StringBuilder();
            while (col > 0)
            {
                int m = (col - 1) % 26;
                sb.Insert(0, (char)('A' + m));
                col = (col - 1) / 26;
            }
            return sb.ToString();
        }

        public static int ColumnNumber(string letters)
        {
            int n = 0;
            foreach (char ch in letters.ToUpperInvariant()) n = n * 26 + (ch - 'A' + 1);
            return n;
        }

        /// <summary>Address of one area as Excel writes it: "$A$1", "A1:B2", "$3:$5", "$A:$C".</summary>
        public static string Address(Rect r, bool rowAbs, bool colAbs)
        {
            string rd = rowAbs ? "$" : "", cd = colAbs ? "$" : "";
            if (r.WholeRows) return rd + r.R1 + ":" + rd + r.R2;
            if (r.WholeColumns) return cd + ColumnLetters(r.C1) + ":" + cd + ColumnLetters(r.C2);
            string first = cd + ColumnLetters(r.C1) + rd + r.R1;
            if (r.R1 == r.R2 && r.C1 == r.C2) return first;
            return first + ":" + cd + ColumnLetters(r.C2) + rd + r.R2;
        }

        /// <summary>Sheet prefix of an external or sheet-qualified address, quoted when the name needs it.</summary>
        public static string SheetPrefix(string book, string sheet)
        {
            string name = (book != null ? "[" + book + "]" : "") + sheet;
            bool quote = !Regex.IsMatch(sheet, @"^[A-Za-z_][A-Za-z0-9_.]*$") || Regex.IsMatch(sheet, @"^[A-Za-z]{1,3}[0-9]+$")
                || (book != null && !Regex.IsMatch(book, @"^[A-Za-z0-9_.]+$"));
            return quote ? "'" + name.Replace("'", "''") + "'!" : name + "!";
        }

        /// <summary>
        /// Splits "Sheet!A1:B2,C3" into the sheet name (null when none) and the areas. Returns false for a
        /// text that is no A1 address.
        /// </summary>
        public static bool TryParse(string address, out string sheet, out List<Rect> areas)
        {
            sheet = null;
            areas = new List<Rect>();
            if (string.IsNullOrWhiteSpace(address)) return false;
            foreach (string part in SplitAreas(address.Trim()))
            {
                string p = part.Trim();
                int bang = p.LastIndexOf('!');
                if (bang >= 0)
                {
                    string s = p.Substring(0, bang);
                    if (s.StartsWith("'") && s.EndsWith("'")) s = s.Substring(1, s.Length - 2).Replace("''", "'");
                    int rb = s.IndexOf(']');
                    if (rb >= 0) s = s.Substring(rb + 1);
                    sheet = s;
                    p = p.Substring(bang + 1);
                }
                Rect r;
                if (!TryParseArea(p, out r)) return false;
                areas.Add(r);
            }
            return areas.Count > 0;
        }

        static IEnumerable<string> SplitAreas(string s)
        {
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (char ch in s)
            {
                if (ch == '\'') quoted = !quoted;
                if (ch == ',' && !quoted) { yield return sb.ToString(); sb.Clear(); continue; }
                sb.Append(ch);
            }
            yield return sb.ToString();
        }

        static readonly Regex cellRx = new Regex(@"^\$?([A-Za-z]{1,3})\$?([0-9]{1,7})$");
        static readonly Regex colRx = new Regex(@"^\$?([A-Za-z]{1,3})$");
        static readonly Regex rowRx = new Regex(@"^\$?([0-9]{1,7})$");

        static bool TryParseArea(string p, out Rect r)
        {
            r = default(Rect);
            string[] ends = p.Split(':');
            if (ends.Length == 1)
            {
                Match m = cellRx.Match(ends[0]);
                if (!m.Success) return false;
                int c = ColumnNumber(m.Groups[1].Value), row = int.Parse(m.Groups[2].Value);
                r = new Rect(row, c, row, c);
                return Valid(r);
            }
            if (ends.Length != 2) return false;
            Match a = cellRx.Match(ends[0]), b = cellRx.Match(ends[1]);
            if (a.Success && b.Success)
            {
                r = new Rect(int.Parse(a.Groups[2].Value), ColumnNumber(a.Groups[1].Value), int.Parse(b.Groups[2].Value), ColumnNumber(b.Groups[1].Value));
                return Valid(r);
            }
            a = colRx.Match(ends[0]); b = colRx.Match(ends[1]);
            if (a.Success && b.Success)
            {
                r = new Rect(1, ColumnNumber(a.Groups[1].Value), MaxRow, ColumnNumber(b.Groups[1].Value));
                return Valid(r);
            }
            a = rowRx.Match(ends[0]); b = rowRx.Match(ends[1]);
            if (a.Success && b.Success)
            {
                r = new Rect(int.Parse(a.Groups[1].Value), 1, int.Parse(b.Groups[1].Value), MaxCol);
                return Valid(r);
            }
            return false;
        }

        static bool Valid(Rect r)
        {
            return r.R1 >= 1 && r.C1 >= 1 && r.R2 <= MaxRow && r.C2 <= MaxCol;
        }

        const string RefPattern = @"\$?[A-Za-z]{1,3}\$?[0-9]{1,7}(?::\$?[A-Za-z]{1,3}\$?[0-9]{1,7})?|\$?[A-Za-z]{1,3}:\$?[A-Za-z]{1,3}|\$?[0-9]{1,7}:\$?[0-9]{1,7}";
        const string RefEnd = @"(?![A-Za-z0-9_(!])";

        // A reference inside a formula: optional unquoted sheet prefix, then a cell, a cell range, a column range or a row range.
        static readonly Regex refRx = new Regex(@"(?<![A-Za-z0-9_.$])(?:(?<sheet>[A-Za-z_][A-Za-z0-9_.]*)!)?(?<ref>" + RefPattern + ")" + RefEnd);
        // The reference right after a quoted sheet name: "'My Sheet'" then "!A1".
        static readonly Regex afterQuotedRx = new Regex(@"^!(?<ref>" + RefPattern + ")" + RefEnd);
        static readonly Regex partRx = new Regex(@"^(\$?)([A-Za-z]{1,3})?(\$?)([0-9]{1,7})?$");

        /// <summary>
        /// Calls rewrite(sheet or null, reference) for every A1 reference of the formula and puts its answer in
        /// the reference's place. Text in double quotes is left alone; quoted sheet names are read as names.
        /// </summary>
        static string RewriteReferences(string formula, Func<string, string, string> rewrite)
        {
            var sb = new StringBuilder();
            var plain = new StringBuilder();
            string quotedSheet = null;
            Action flush = () =>
            {
                string text = plain.ToString();
                plain.Clear();
                if (quotedSheet != null)
                {
                    Match m = afterQuotedRx.Match(text);
                    if (m.Success)
                    {
                        sb.Append("!").Append(rewrite(quotedSheet, m.Groups["ref"].Value));
                        text = text.Substring(m.Length);
                    }
                    quotedSheet = null;
                }
                sb.Append(refRx.Replace(text, m => (m.Groups["sheet"].Success ? m.Groups["sheet"].Value + "!" : "")
                    + rewrite(m.Groups["sheet"].Success ? m.Groups["sheet"].Value : null, m.Groups["ref"].Value)));
            };
            int i = 0;
            while (i < formula.Length)
            {
                char ch = formula[i];
                if (ch == '"' || ch == '\'')
                {
                    flush();
                    int j = i + 1;
                    while (j < formula.Length)
                    {
                        if (formula[j] == ch)
                        {
                            if (j + 1 < formula.Length && formula[j + 1] == ch) { j += 2; continue; }
                            break;
                        }
                        j++;
                    }
                    j = Math.Min(j, formula.Length - 1);
                    string quoted = formula.Substring(i, j - i + 1);
                    sb.Append(quoted);
                    if (ch == '\'')
                    {
                        string name = quoted.Length >= 2 ? quoted.Substring(1, quoted.Length - 2).Replace("''", "'") : "";
                        int rb = name.IndexOf(']');
                        quotedSheet = rb >= 0 ? name.Substring(rb + 1) : name;
                    }
                    i = j + 1;
                    continue;
                }
                plain.Append(ch);
                i++;
            }
            flush();
            return sb.ToString();
        }

        /// <summary>
        /// Rewrites every A1 reference of the formula with the reference type (1 absolute, 2 absolute row,
        /// 3 absolute column, 4 relative). Text in double quotes is copied as it is.
        /// </summary>
        public static string ConvertReferences(string formula, int referenceType)
        {
            bool rowAbs = referenceType == 1 || referenceType == 2;
            bool colAbs = referenceType == 1 || referenceType == 3;
            return RewriteReferences(formula, (sheet, reference) => string.Join(":", reference.Split(':').Select(end =>
            {
                Match pm = partRx.Match(end);
                string col = pm.Groups[2].Value, row = pm.Groups[4].Value;
                return (col.Length > 0 ? (colAbs ? "$" : "") + col : "") + (row.Length > 0 ? (rowAbs ? "$" : "") + row : "");
            })));
        }

        /// <summary>
        /// After a block of cells moved by (dr, dc): every reference lying wholly inside the old block follows
        /// it, as references do after a cut and paste in Excel.
        /// </summary>
        public static string MoveReferences(string formula, bool sameSheet, string sheetName, Rect block, int dr, int dc)
        {
            return RewriteReferences(formula, (sheet, reference) =>
            {
                bool onSheet = sheet == null ? sameSheet : string.Equals(sheet, sheetName, StringComparison.OrdinalIgnoreCase);
                string s; List<Rect> areas;
                if (!onSheet || !TryParse(reference, out s, out areas)) return reference;
                Rect r = areas[0];
                if (!(block.Contains(r.R1, r.C1) && block.Contains(r.R2, r.C2))) return reference;
                return string.Join(":", reference.Split(':').Select(end =>
                {
                    Match pm = partRx.Match(end);
                    string col = pm.Groups[2].Value, row = pm.Groups[4].Value;
                    if (col.Length > 0 && !r.WholeRows) col = ColumnLetters(ColumnNumber(col) + dc);
                    if (row.Length > 0 && !r.WholeColumns) row = (int.Parse(row) + dr).ToString(CultureInfo.InvariantCulture);
                    return pm.Groups[1].Value + col + pm.Groups[3].Value + row;
                }));
            });
        }

        public static string Invariant(object v)
        {
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
