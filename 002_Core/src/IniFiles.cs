using System;
using System.Collections.Generic;
using System.IO;

namespace Core
{
    /// <summary>
    /// 读取INI配置文件
    /// </summary>
    public class IniFiles
    {
        private Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 载入INI文件，文件不存在时所有值取默认
        /// </summary>
        public void IniFile(string fileName)
        {
            values.Clear();
            if (!File.Exists(fileName))
            {
                return;
            }
            string section = "";
            foreach (string line in File.ReadAllLines(fileName))
            {
                string text = line.Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    section = text.Substring(1, text.Length - 2).Trim();
                }
                else if (text.Contains("=") && !text.StartsWith(";"))
                {
                    int index = text.IndexOf('=');
                    values[section + "\n" + text.Substring(0, index).Trim()] = text.Substring(index + 1).Trim();
                }
            }
        }

        public string GetString(string section, string key, string defaultValue)
        {
            string value;
            return values.TryGetValue(section + "\n" + key, out value) ? value : defaultValue;
        }

        public int GetInt(string section, string key, int defaultValue)
        {
            return CommonLib.ToObj.GetInt32(GetString(section, key, null), defaultValue);
        }
    }
}
