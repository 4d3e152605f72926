/*
 * Converts level progress between a comma-separated string and LevelParserInfo records, where each
 * record is levelId:score followed by the star count as its own comma field; the MergeLevelInfo
 * overloads write the format that ParseInfo reads.
 */
using System.Collections.Generic;
using System.Text;

namespace Net {
    /// <summary>
    /// 关卡信息
    /// </summary>
    public class LevelInfo {
        public string levelInfoDes;

        public LevelInfo() {
        }

        public override string ToString() {
            return " levelInfoDes = " + levelInfoDes;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="levelInfoDes"></param>
        /// <returns></returns>
        public List<LevelParserInfo> ParseInfo(string levelInfoDes) {
            List<LevelParserInfo> parserInfoList = new List<LevelParserInfo>();
            // Null or empty input yields an empty list rather than an error.
            if (levelInfoDes == string.Empty || levelInfoDes == null) {
                return parserInfoList;
            }
            string[] levelArray = levelInfoDes.Split(',');
            // Fields are read two at a time, so a trailing unpaired field is ignored; for example
            // "1:300,2,2:450,3" gives level 1 with score 300 and 2 stars, then level 2 with score
            // 450 and 3 stars.
            for (int i = 0; i + 1 < levelArray.Length; i += 2) {
                LevelParserInfo levelParserInfo = new LevelParserInfo();
                string[] temp1 = levelArray[i].Split(':');
                levelParserInfo.levelId = int.Parse(temp1[0]);
                levelParserInfo.score = int.Parse(temp1[1]);
                levelParserInfo.star = int.Parse(levelArray[i + 1]);
                parserInfoList.Add(levelParserInfo);
            }
            return parserInfoList;
        }

        /// <summary>
        /// 生成level 信息
        /// </summary>
        /// <param name="levelList"></param>
        /// <returns></returns>
        public string MergeLevelInfo(List<LevelParserInfo> levelList) {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var info in levelList) {
                stringBuilder.Append(info.levelId);
                stringBuilder.Append(':');
                stringBuilder.Append(info.score);
                stringBuilder.Append(',');
                stringBuilder.Append(info.star);
                stringBuilder.Append(',');
            }
            // Each record ends with a comma, so the last one is trimmed; an empty list returns an
            // empty string.
            if (stringBuilder.Length > 0) {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 生成LevelInfo 信息
        /// </summary>
        /// <param name="levelInfo"></param>
        /// <returns></returns>
        public string MergeLevelInfo(LevelParserInfo levelInfo) {
            // Single-record form with the same layout and no trailing comma, e.g. "5:1200,3".
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(levelInfo.levelId);
            stringBuilder.Append(':');
            stringBuilder.Append(levelInfo.score);
            stringBuilder.Append(',');
            stringBuilder.Append(levelInfo.star);
            return stringBuilder.ToString();
        }

    }

}

/// <summary>
/// Plain record filled by ParseInfo and consumed by MergeLevelInfo.
/// </summary>
public class LevelParserInfo {
    public int levelId;
    public int score;
    public int star;

    public LevelParserInfo() { }
}
