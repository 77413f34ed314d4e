/*
 * Loads a CSV text asset from Resources into a table keyed by each row's first cell, where each
 * row maps header names to cell strings; ReadCfg then fetches one cell by numeric row key and
 * column name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CfgData
{
    /// <summary>
    /// 读取Resources下的CSV配置：首行为列名，首列为行号
    /// </summary>
    public static class CfgReader
    {
        public static Dictionary<string, Dictionary<string, string>> LoadCfgDataFromCSV(string name)
        {
            var table = new Dictionary<string, Dictionary<string, string>>();
            TextAsset textAsset = Resources.Load<TextAsset>(name);
            string[] lines = textAsset.text.Replace("\r", string.Empty).Split('\n');
            string[] columns = lines[0].Split(',');
            for (int i = 1; i < lines.Length; i++)
            {
                if (string.IsNullOrEmpty(lines[i])) continue;
                string[] cells = lines[i].Split(',');
                var row = new Dictionary<string, string>();
                // Cells past the header count are dropped, and a short row just lacks the later
                // column keys.
                for (int j = 0; j < columns.Length && j < cells.Length; j++)
                {
                    row[columns[j]] = cells[j];
                }
                // A later row with the same first cell replaces the earlier one.
                table[cells[0]] = row;
            }
            return table;
        }

        public static string ReadCfg(string column, int row, Dictionary<string, Dictionary<string, string>> table)
        {
            return table[row.ToString()][column];
        }
    }
}
