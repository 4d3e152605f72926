/*
 * Converts prop inventory between a comma-separated string of name:count pairs and PropParserInfo
 * records, with the MergePropInfo overloads writing the format that ParseInfo reads.
 */
using System.Collections.Generic;
using System.Text;

namespace Net {

    /// <summary>
    /// 道具信息
    /// </summary>
    public class PropInfo {
        public string propInfoDes;

        public PropInfo() {
        }

        public override string ToString() {
            return " propInfoDes = " + propInfoDes;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="propInfoDes"></param>
        /// <returns></returns>
        public List<PropParserInfo> ParseInfo(string propInfoDes) {
            List<PropParserInfo> parserInfoList = new List<PropParserInfo>();
            // Null or empty input returns an empty list.
            if (propInfoDes == string.Empty || propInfoDes == null) {
                return parserInfoList;
            }
            string[] propNameArray = propInfoDes.Split(',');
            // Each comma field is split at the colon and both parts are parsed as integers; for
            // example "3:2,6:1" yields prop 3 with count 2 and prop 6 with count 1.
            foreach (var info in propNameArray) {
                PropParserInfo propParserInfo = new PropParserInfo();
                string[] temp = info.Split(':');
                propParserInfo.PropName = int.Parse(temp[0]);
                propParserInfo.PropCount = int.Parse(temp[1]);
                parserInfoList.Add(propParserInfo);
            }
            return parserInfoList;
        }

        /// <summary>
        /// 生成PropName 数据
        /// </summary>
        /// <param name="PropList"></param>
        /// <returns></returns>
        public string MergePropInfo(List<PropParserInfo> PropList) {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var info in PropList) {
                stringBuilder.Append(info.PropName);
                stringBuilder.Append(':');
                stringBuilder.Append(info.PropCount);
                stringBuilder.Append(',');
            }
            // Drops the comma left after the last pair, so an empty list gives an empty string.
            if (stringBuilder.Length > 0) {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 生成propInfo 数据
        /// </summary>
        /// <param name="propInfo"></param>
        /// <returns></returns>
        public string MergePropInfo(PropParserInfo propInfo) {
            // Single pair with no separator, e.g. "4:10".
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(propInfo.PropName);
            stringBuilder.Append(':');
            stringBuilder.Append(propInfo.PropCount);
            return stringBuilder.ToString();
        }
    }

}

/// <summary>
/// Plain record produced by ParseInfo and consumed by MergePropInfo; PropName holds a number, not
/// text.
/// </summary>
public class PropParserInfo {
    public int PropName;
    public int PropCount;

    public PropParserInfo() { }
}
