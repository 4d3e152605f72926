/*
 * Forwards a level id, score and remaining moves to a static Java method, through an
 * AndroidJavaClass handle that is created on first use and then reused.
 */
using UnityEngine;

public  class AndroidLogUtil {
    
    public static AndroidJavaClass _instance=null;
    static string javaClassName = "com.qualabex.LogAndroidUtils";

    public static AndroidJavaClass GetInstance()
    {
        if(_instance==null)
        {
            _instance = new AndroidJavaClass(javaClassName);   
        }
        return _instance;    
    }
    public static void SaveScoreToExcel( int levelId, string Score,string moveLeft){
        GetInstance().CallStatic("d", levelId, "unityLog", Score, moveLeft, true, true);
    }
}
