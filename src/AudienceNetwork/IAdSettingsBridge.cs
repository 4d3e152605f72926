/*
 * A bridge contract for registering a test device ID and setting a URL prefix.
 */
using UnityEngine;

namespace AudienceNetwork {
    interface IAdSettingsBridge
    {
        void addTestDevice(string deviceID);
        void setUrlPrefix(string urlPrefix);
    }

}
