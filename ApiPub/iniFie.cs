using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ApiPub
{
    /// <summary>
    /// ini文件读写，规则同 Windows 的 Get/WritePrivateProfileString：
    /// 节名和键名不分大小写，值两边的空格和引号去掉，写时文件和节不存在就新建。
    /// </summary>
    public class iniFie
    {
        public string ls_iniFileFullPath;

        public string Read(string Section, string Key, string Default)
        {
            // The file is read again on every call, with nothing cached. A missing file gives
            // Default.
            List<string> lines = ReadLines();
            int i = FindKey(lines, FindSection(lines, Section), Key);
            if (i < 0)
                return Default;
            // The value starts after the first '=', so "a=b=c" reads as "b=c".
            string value = lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
            // Quotes are removed only as a matching pair, so 'x' gives x while "x' is kept as
            // written.
            if (value.Length > 1 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                value = value.Substring(1, value.Length - 2);
            return value;
        }

        public void Write(string Section, string Key, string Value)
        {
            // This guards writers in this process only. Read takes no lock.
            lock (typeof(iniFie))
            {
                List<string> lines = ReadLines();
                int s = FindSection(lines, Section);
                if (s < 0)
                {
                    lines.Add("[" + Section + "]");
                    s = lines.Count - 1;
                }
                int i = FindKey(lines, s, Key);
                // The whole line is rewritten with Key as passed, so anything after the old value
                // on that line is lost.
                if (i >= 0)
                    lines[i] = Key + "=" + Value;
                else
                {
                    // Find the end of the section, then back up over trailing blank lines. The new
                    // key then follows the last entry rather than the gap before the next header.
                    int end = s + 1;
                    while (end < lines.Count && !lines[end].Trim().StartsWith("["))
                        end++;
                    while (end > s + 1 && lines[end - 1].Trim() == "")
                        end--;
                    lines.Insert(end, Key + "=" + Value);
                }
                // Value is written raw, so surrounding spaces or a matching quote pair will not
                // survive the next Read.
                File.WriteAllLines(ls_iniFileFullPath, lines.ToArray(), new UTF8Encoding(false));
            }
        }

        private List<string> ReadLines()
        {
            if (!File.Exists(ls_iniFileFullPath))
                return new List<string>();
            return new List<string>(File.ReadAllLines(ls_iniFileFullPath, Encoding.UTF8));
        }

        private static int FindSection(List<string> lines, string Section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string l = lines[i].Trim();
                // "[ Main ]" matches "main" because inner spaces are trimmed and case is ignored.
                // When a section appears twice, only the first is found.
                if (l.StartsWith("[") && l.EndsWith("]")
                    && string.Equals(l.Substring(1, l.Length - 2).Trim(), Section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static int FindKey(List<string> lines, int Section, string Key)
        {
            if (Section < 0)
                return -1;
            // The scan stops at the next header. A line with nothing before '=' is never taken as
            // a key.
            for (int i = Section + 1; i < lines.Count && !lines[i].Trim().StartsWith("["); i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
