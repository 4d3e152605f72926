/*
 * Shared keys and codes: string names for game data fields and stored preferences, request paths,
 * and the integer prop type codes for prop use.
 */
using UnityEngine;

public class NetConstants {

    public const string GOLD_COUNT = "gold_count";

    /// <summary>
    /// The constant is HIGN_LEVEL_COMPLETED but its text is high_level_passed, so search by the
    /// constant name rather than the value.
    /// </summary>
    public const string HIGN_LEVEL_COMPLETED = "high_level_passed";

    public const string LEVEL_INFO_DES = "level_info_des";
    public const string PROP_INFO_DES = "prop_info_des";

    //web服务器地址

    public const string SERVER_URL = "https://game-server.example/api";

    //图片上传地址
    public const string PATH_UPLOAD_IMAGE_HOST = "http://images.example/BOSS_CS_JFIMAGE/image/";

    //user 相关接口
    public const string PATH_USER = "/user/";

    //存储设备ID
    public const string PREF_KEY_DEVICE_ID = "pref_key_device_id";

    //存储用户id
    public const string PREF_KEY_USER_ID = "pref_key_user_id";

    //存储用户类型
    public const string PREF_KEY_USER_TYPE = "pref_key_user_type";

    //存购买标识信息
    public const string PREF_KEY_USER_BUYSIGN = "pref_key_user_buy_sign";

    //存储FB id
    public const string PREF_KEY_FB_USER_ID = "pref_key_fb_user_id";

    //存储用户数据 是否为第一次登录
    public const string PREF_KEY_USER_FRIST_LOGIN = "pref_key_user_frist_login";

    //存储FB Name 临时值
    public const string PREF_KEY_USER_NAME_TEM = "pref_key_user_name_tem";

    //存储FB Photo 头像 临时值
    public const string PREF_KEY_USER_PHOTO_TEM = "pref_key_user_photo_tem";

    //存储FB Photo 头像
    public const string PREF_KEY_USER_PHOTO = "pref_key_user_photo";

    //存储用户数据 使用服务器返回的数据
    public const string PREF_KEY_USER_SYNC_FROM_SERVER = "pref_key_user_sync_from_server";

    //存储产品列表的版本号
    public const string PREF_KEY_PRODUCT_VERSION = "pref_key_product_version";
    /// <summary>
    /// Used as a stored key like the other PREF_ strings; changing its text leaves data saved under
    /// the old key unreachable.
    /// </summary>
    public const string PREF_KEY_PRODUCT_OLDVERSION = "perf_key_product_oldversion";

    //道具使用种类
    public const int PROP_SELECT_REMOVE = 2;//单点消除
    /// <summary>
    /// Prop codes run from 2 to 8 as listed, and no prop here uses 1.
    /// </summary>
    public const int PROP_HAMMER = 3;       //小锤子
    public const int PROP_RAINBOW = 4;      //闪烁鼓
    public const int PROP_COL_REMOVE = 5;   //纵向消除（魔法帽）
    public const int PROP_BOMB = 6;         //炸消
    public const int PROP_LINE_REMOVE = 7;//横向消除
    public const int PROP_ADD_5_STEP = 8; //加5步

}
