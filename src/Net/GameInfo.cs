/*
 * Game progress payload for sync and upload requests; both dictionaries start empty, and ToString
 * prints the dictionaries' type names, not their entries.
 */
using System.Collections.Generic;

namespace Net {
    public class GameInfo {

        public int goldInfo;  //金币数
        public int tallest;	//当前摘星数
        public Dictionary<string, string> leveInfo;
        public Dictionary<string, string> propInfo;

        public GameInfo() {
            leveInfo = new Dictionary<string, string>();
            propInfo = new Dictionary<string, string>();
        }

        public override string ToString() {
            return " goldCount = " + goldInfo + "; levelInfo = " + leveInfo + "; propInfo = " + propInfo;
        }


    }
}
