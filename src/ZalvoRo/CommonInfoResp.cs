/*
 * Response shape for the general config request, filled by LitJson in CommonInfo. Every value
 * stays a string, and gifts holds the promotion rules.
 */
using System;
using System.Collections.Generic;
using LitJson;
namespace ZalvoRo
{
    public class CommonInfoResp
    {
        public String resultCode;

        public String resultDesc;

        public String warningTimes;

        public String warningTimesPurchased;

        public String pointLogSwitch;

        public string lB1TCGS;
        public List<GiftRule> gifts;
    }

    public class GiftRule
    {
        public string gift;
        public string lBDDTS;
        public string lBTCTS;
        public string lBZSPL;
    }
}
