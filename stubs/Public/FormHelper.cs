// Stand-in for O.Common.Public.FormHelper (host library, not available here): design-mode check,
// XML (de)serialisation of settings/data objects and reading a CSV file into a DataTable.
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace O.Common.Public
{
    public static class FormHelper
    {
        /// <summary>
        /// 是否处于设计器中（运行时为 false）
        /// </summary>
        public static bool IsDesignMode()
        {
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }

        /// <summary>
        /// xml 文本反序列化为对象
        /// </summary>
        public static T XmlDeserializeObject<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// 对象序列化为 xml 文本（声明为 utf-8，调用方以 utf-8 写文件）
        /// </summary>
        public static string ObjectSerializeXml<T>(T obj)
        {
            using (StringWriter writer = new Utf8StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// 读取 csv 文件：每一行（含标题行）为一行数据，每个字段一列，引号内的逗号不分列；编码同 txt 读取（Encoding.Default）
        /// </summary>
        public static DataTable InportDataTableFormCsv(string path)
        {
            DataTable table = new DataTable();
            List<List<string>> rows = new List<List<string>>();
            foreach (string line in File.ReadAllLines(path, Encoding.Default))
            {
                List<string> fields = SplitCsvLine(line);
                rows.Add(fields);
                while (table.Columns.Count < fields.Count)
                {
                    table.Columns.Add("Column" + (table.Columns.Count + 1), typeof(string));
                }
            }
            foreach (List<string> fields in rows)
            {
                DataRow row = table.NewRow();
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    row[i] = i < fields.Count ? fields[i] : string.Empty;
                }
                table.Rows.Add(row);
            }
            return table;
        }

        // 按逗号分字段；双引号括起的字段整体保留（去掉外层引号，"" 表示一个引号）
        private static List<string> SplitCsvLine(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c != '"') { field.Append(c); }
                    else if (i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
                    else { quoted = false; }
                }
                else if (c == '"') { quoted = true; }
                else if (c == ',') { fields.Add(field.ToString()); field.Clear(); }
                else { field.Append(c); }
            }
            fields.Add(field.ToString());
            return fields;
        }

        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding { get { return Encoding.UTF8; } }
        }
    }
}
