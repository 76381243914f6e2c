// Stand-in for Microsoft SQL Server: translates the T-SQL that the product sends into SQLite SQL.
// Handled: N'…' literals, [names], db.dbo.table (and 4-part column) names, dbo.table, TOP n (also in
// sub-queries), CAST(x AS DECIMAL(p,s)), INFORMATION_SCHEMA.TABLES, IDENTITY(seed,step) columns,
// case-insensitive string columns (the databases' collation), ALTER TABLE … ADD with several columns,
// INSERT without a column list into a table with an identity column, a string compared with a
// datetime column (read as a datetime under us_english). CHARINDEX is a SQLite function that Session
// registers; SUBSTRING, REPLACE, CAST AS char/int, LIKE and the joins are SQLite's own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStub
{
    class Translated
    {
        public string Sql;
        /// <summary>The select list of a top-level SELECT, one token list per item.</summary>
        public List<List<string>> SelectItems = new List<List<string>>();
    }

    static class Translator
    {
        static readonly string[] StringTypes = { "char", "varchar", "nchar", "nvarchar", "text", "ntext" };
        static readonly string[] Comparisons = { "=", "<>", "!=", "<", "<=", ">", ">=" };
        static readonly string[] IsoDates = { "yyyyMMdd", "yyyyMMdd HH:mm", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.FFF" };

        public static bool Is(string token, string keyword)
        {
            return string.Equals(token, keyword, StringComparison.OrdinalIgnoreCase);
        }

        static bool At(List<string> t, int i, string keyword)
        {
            return i >= 0 && i < t.Count && Is(t[i], keyword);
        }

        /// <summary>Name without its [brackets] or "quotes".</summary>
        public static string Unquote(string token)
        {
            return token.Length > 1 && token[0] == '"' ? token.Substring(1, token.Length - 2).Replace("\"\"", "\"") : token;
        }

        public static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>Splits T-SQL into tokens (comments and white space dropped) and the tokens into statements at ';'.</summary>
        public static List<List<string>> Split(string sql)
        {
            var statements = new List<List<string>>();
            var current = new List<string>();
            int depth = 0;
            foreach (string token in Tokenize(sql))
            {
                if (token == "(")
                    depth++;
                else if (token == ")")
                    depth--;
                if (token == ";" && depth == 0)
                {
                    if (current.Count > 0)
                        statements.Add(current);
                    current = new List<string>();
                }
                else
                    current.Add(token);
            }
            if (current.Count > 0)
                statements.Add(current);
            return statements;
        }

        static List<string> Tokenize(string s)
        {
            var tokens = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                char next = i + 1 < s.Length ? s[i + 1] : '\0';
                int start = i;
                if (char.IsWhiteSpace(c))
                    i++;
                else if (c == '-' && next == '-')
                {
                    while (i < s.Length && s[i] != '\n')
                        i++;
                }
                else if (c == '/' && next == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? s.Length : end + 2;
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && next == '\''))
                {
                    // N'…' is a plain '…' in SQLite
                    if (c != '\'')
                        start = ++i;
                    i++;
                    while (i < s.Length && (s[i] != '\'' || (i + 1 < s.Length && s[i + 1] == '\'' && ++i > 0)))
                        i++;
                    tokens.Add(s.Substring(start, Math.Min(i + 1, s.Length) - start));
                    i++;
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var name = new StringBuilder();
                    i++;
                    while (i < s.Length && (s[i] != close || (i + 1 < s.Length && s[i + 1] == close && ++i > 0)))
                        name.Append(s[i++]);
                    i++;
                    tokens.Add(Quote(name.ToString()));
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$')
                {
                    bool number = char.IsDigit(c);
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$' || (number && s[i] == '.')))
                        i++;
                    tokens.Add(s.Substring(start, i - start));
                }
                else
                {
                    string two = s.Substring(i, Math.Min(2, s.Length - i));
                    int length = two == "<>" || two == ">=" || two == "<=" || two == "!=" || two == "||" ? 2 : 1;
                    tokens.Add(s.Substring(i, length));
                    i += length;
                }
            }
            return tokens;
        }

        /// <summary>Index of the ')' that closes the '(' at open.</summary>
        static int Closing(List<string> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i] == "(")
                    depth++;
                else if (t[i] == ")" && --depth == 0)
                    return i;
            }
            return t.Count;
        }

        /// <summary>Splits t[from..to) at the commas outside parentheses.</summary>
        static List<List<string>> SplitList(List<string> t, int from, int to)
        {
            var items = new List<List<string>> { new List<string>() };
            int depth = 0;
            for (int i = from; i < to; i++)
            {
                if (t[i] == "(")
                    depth++;
                else if (t[i] == ")")
                    depth--;
                if (t[i] == "," && depth == 0)
                    items.Add(new List<string>());
                else
                    items[items.Count - 1].Add(t[i]);
            }
            return items;
        }

        public static Translated ToSqlite(List<string> tokens, Session session)
        {
            var t = new List<string>(tokens);
            for (int i = 0; i < t.Count; i++)
            {
                bool first = i == 0 || t[i - 1] != ".";
                // db.dbo.table → schema.table (the current database is "main", others are attached)
                if (first && i + 3 < t.Count && t[i + 1] == "." && Is(Unquote(t[i + 2]), "dbo") && t[i + 3] == ".")
                {
                    t[i] = session.Schema(Unquote(t[i]));
                    t.RemoveRange(i + 1, 2);
                }
                else if (first && i + 2 < t.Count && Is(Unquote(t[i]), "dbo") && t[i + 1] == ".")
                    t.RemoveRange(i, 2);
                else if (first && i + 2 < t.Count && Is(t[i], "INFORMATION_SCHEMA") && t[i + 1] == "." && Is(t[i + 2], "TABLES"))
                {
                    t.RemoveRange(i, 3);
                    t.InsertRange(i, new[] { "(", "SELECT 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'", ")", "TABLES" });
                }
                // CAST(x AS DECIMAL(p,s)) rounds to s decimals: ROUND(x, s)
                else if (Is(t[i], "CAST") && i + 1 < t.Count && t[i + 1] == "(")
                {
                    int e = Closing(t, i + 1);
                    if (e < t.Count && e >= i + 9 && t[e - 1] == ")" && t[e - 3] == "," && t[e - 5] == "(" &&
                        (Is(t[e - 6], "DECIMAL") || Is(t[e - 6], "NUMERIC")) && Is(t[e - 7], "AS"))
                    {
                        string scale = t[e - 2];
                        t[i] = "ROUND";
                        t.RemoveRange(e - 7, 7);
                        t.InsertRange(e - 7, new[] { ",", scale });
                    }
                }
                // SELECT [DISTINCT] TOP n … → SELECT [DISTINCT] … LIMIT n, at the end of that (sub-)query
                else if (Is(t[i], "SELECT"))
                {
                    int j = At(t, i + 1, "DISTINCT") || At(t, i + 1, "ALL") ? i + 2 : i + 1;
                    if (At(t, j, "TOP") && j + 1 < t.Count)
                    {
                        bool parens = t[j + 1] == "(";
                        string count = t[parens ? j + 2 : j + 1];
                        t.RemoveRange(j, parens ? 4 : 2);
                        int end = j, depth = 0;
                        for (; end < t.Count; end++)
                        {
                            if (t[end] == "(")
                                depth++;
                            else if (t[end] == ")" && depth-- == 0)
                                break;
                        }
                        t.InsertRange(end, new[] { "LIMIT", count });
                    }
                }
            }

            // SQL Server reads a string compared with a datetime column as a datetime (the higher precedence);
            // from the end, so that the strings before one of an IN list or a BETWEEN are still strings
            for (int i = t.Count - 1; i >= 0; i--)
            {
                string compared = t[i].StartsWith("'") ? ComparedWith(t, i) : null;
                string type = compared == null ? null : session.DeclaredType(Unquote(compared));
                if (type != null && (type.Contains("DATE") || type.Contains("TIME")))
                    t[i] = DayNumber(t[i]);
            }

            for (int i = 0; i < t.Count; i++)
            {
                if (Is(t[i], "FROM"))
                {
                    var joins = new Joins(t, i + 1);
                    List<string> source = joins.Source();
                    t.RemoveRange(i + 1, joins.Position - i - 1);
                    t.InsertRange(i + 1, source);
                }
            }

            if (At(t, 0, "CREATE") && At(t, 1, "TABLE"))
            {
                int open = t.IndexOf("(");
                int close = Closing(t, open);
                var columns = SplitList(t, open + 1, close).Select(Column).ToList();
                var result = t.Take(open + 1).ToList();
                for (int i = 0; i < columns.Count; i++)
                {
                    if (i > 0)
                        result.Add(",");
                    result.AddRange(columns[i]);
                }
                result.AddRange(t.Skip(close));
                t = result;
            }
            else if (At(t, 0, "ALTER") && At(t, 1, "TABLE"))
            {
                int add = t.FindIndex(x => Is(x, "ADD"));
                if (add > 0 && !At(t, add + 1, "COLUMN") && !At(t, add + 1, "CONSTRAINT"))
                {
                    // SQLite adds one column a statement
                    var result = new List<string>();
                    foreach (List<string> column in SplitList(t, add + 1, t.Count))
                    {
                        if (result.Count > 0)
                            result.Add(";");
                        result.AddRange(t.Take(add));
                        result.Add("ADD");
                        result.Add("COLUMN");
                        List<string> definition = Column(column);
                        // SQLite adds no NOT NULL column without a default, which SQL Server does to an empty table
                        int notNull = definition.FindIndex(x => Is(x, "NOT"));
                        if (notNull > 0 && At(definition, notNull + 1, "NULL"))
                            definition.RemoveRange(notNull, 2);
                        result.AddRange(definition);
                    }
                    t = result;
                }
            }
            else if (At(t, 0, "INSERT"))
            {
                // SQL Server fills an identity column itself when no column list is given
                int name = At(t, 1, "INTO") ? 2 : 1;
                bool qualified = name + 2 < t.Count && t[name + 1] == ".";
                int after = qualified ? name + 3 : name + 1;
                if (At(t, after, "SELECT") || At(t, after, "VALUES"))
                {
                    string columns = session.InsertColumns(qualified ? t[name] : "main", Unquote(t[qualified ? name + 2 : name]));
                    if (columns != null)
                        t.InsertRange(after, new[] { "(", columns, ")" });
                }
            }

            var translated = new Translated { Sql = string.Join(" ", t) };
            if (At(t, 0, "SELECT"))
            {
                int from = 1, depth = 0;
                if (At(t, 1, "DISTINCT") || At(t, 1, "ALL"))
                    from = 2;
                int end = from;
                for (; end < t.Count && !(depth == 0 && Is(t[end], "FROM")); end++)
                {
                    if (t[end] == "(")
                        depth++;
                    else if (t[end] == ")")
                        depth--;
                }
                translated.SelectItems = SplitList(t, from, end);
            }
            return translated;
        }

        /// <summary>
        /// The table sources of a FROM clause. SQL Server nests a join whose ON follows a later join's ON
        /// ("A JOIN B JOIN C ON c1 ON c2"); SQLite needs that inner join in parentheses: "A JOIN (B JOIN C ON c1) ON c2".
        /// </summary>
        class Joins
        {
            static readonly string[] JoinWords = { "JOIN", "LEFT", "RIGHT", "FULL", "INNER", "CROSS" };
            static readonly string[] ClauseEnds = { "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "EXCEPT", "INTERSECT", "LIMIT", ")", ";" };
            readonly List<string> m_t;
            public int Position;

            public Joins(List<string> tokens, int start)
            {
                m_t = tokens;
                Position = start;
            }

            // LEFT( and RIGHT( are functions, not joins
            bool AtJoin => Position < m_t.Count && JoinWords.Any(w => Is(m_t[Position], w)) &&
                           (Position + 1 == m_t.Count || m_t[Position + 1] != "(");
            bool AtOn => Position < m_t.Count && Is(m_t[Position], "ON");

            /// <summary>Tokens up to the next join, ON or end of the clause, outside parentheses.</summary>
            List<string> Until()
            {
                var result = new List<string>();
                while (Position < m_t.Count && !AtJoin && !AtOn && !ClauseEnds.Any(w => Is(m_t[Position], w)))
                {
                    int end = m_t[Position] == "(" ? Closing(m_t, Position) : Position;
                    for (; Position <= end && Position < m_t.Count; Position++)
                        result.Add(m_t[Position]);
                }
                return result;
            }

            List<string> Operator()
            {
                var result = new List<string>();
                while (!Is(m_t[Position], "JOIN"))
                    result.Add(m_t[Position++]);
                result.Add(m_t[Position++]);
                return result;
            }

            /// <summary>Appends the next join: its operator, its right side and its ON condition.</summary>
            void Join(List<string> left)
            {
                left.AddRange(Operator());
                left.AddRange(Right());
                if (AtOn)
                {
                    Position++;
                    left.Add("ON");
                    left.AddRange(Until());
                }
            }

            public List<string> Source()
            {
                List<string> left = Until();
                while (AtJoin)
                    Join(left);
                return left;
            }

            List<string> Right()
            {
                List<string> right = Until();
                while (AtJoin)
                {
                    var nested = new List<string> { "(" };
                    nested.AddRange(right);
                    Join(nested);
                    nested.Add(")");
                    right = nested;
                }
                return right;
            }
        }

        /// <summary>What the string literal at i is compared with by =, <>, <, <=, >, >=, [NOT] BETWEEN or [NOT] IN, or null.</summary>
        static string ComparedWith(List<string> t, int i)
        {
            if (i + 2 < t.Count && Comparisons.Contains(t[i + 1]))
            {
                int k = i + 2;
                // table.column
                while (k + 2 < t.Count && t[k + 1] == ".")
                    k += 2;
                return t[k];
            }
            int j = i - 1;
            // IN ('a', 'b', …): back to its '('
            while (j > 1 && t[j] == "," && t[j - 1].StartsWith("'"))
                j -= 2;
            if (At(t, j, "(") && At(t, j - 1, "IN"))
                j--;
            else if (At(t, j, "AND") && j > 1 && t[j - 1].StartsWith("'") && At(t, j - 2, "BETWEEN"))
                j -= 2;
            else if (!At(t, j, "BETWEEN") && !(j >= 0 && Comparisons.Contains(t[j])))
                return null;
            if (At(t, j - 1, "NOT"))
                j--;
            return j > 0 ? t[j - 1] : null;
        }

        /// <summary>
        /// A string literal read as a datetime as SQL Server reads it under us_english (month/day/year
        /// with or without a time, 12- or 24-hour, the ISO forms; a time alone is of 1900-01-01): its
        /// day number since 1900-01-01, as datetimes are stored.
        /// </summary>
        static string DayNumber(string literal)
        {
            string text = literal.Substring(1, literal.Length - 2).Replace("''", "'").Trim();
            DateTime when;
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out when) &&
                !DateTime.TryParseExact(text, IsoDates, CultureInfo.InvariantCulture, DateTimeStyles.None, out when))
                throw new StubError(241, "Conversion failed when converting date and/or time from character string.");
            DateTime epoch = new DateTime(1900, 1, 1);
            if (when.Year == 1)
                when = epoch.Add(when.TimeOfDay);
            return (when - epoch).TotalDays.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>A column definition of CREATE TABLE or ALTER TABLE … ADD.</summary>
        static List<string> Column(List<string> definition)
        {
            var d = new List<string>(definition);
            if (d.Count < 2)
                return d;
            int typeEnd = d.Count > 2 && d[2] == "(" ? Closing(d, 2) + 1 : 2;
            int identity = d.FindIndex(x => Is(x, "IDENTITY"));
            if (identity > 0)
            {
                // An identity column is SQLite's auto-incremented row id
                int end = identity + 1 < d.Count && d[identity + 1] == "(" ? Closing(d, identity + 1) + 1 : identity + 1;
                d.RemoveRange(identity, end - identity);
                int key = d.FindIndex(x => Is(x, "PRIMARY"));
                if (key > 0 && At(d, key + 1, "KEY"))
                    d.RemoveRange(key, 2);
                d.RemoveRange(1, typeEnd - 1);
                d.InsertRange(1, new[] { "INTEGER", "PRIMARY", "KEY", "AUTOINCREMENT" });
            }
            else if (StringTypes.Any(x => Is(d[1], x)))
                d.InsertRange(typeEnd, new[] { "COLLATE", "NOCASE" });
            return d;
        }
    }
}
