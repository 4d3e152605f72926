/*
 * Static build switches for the debug configuration, logging, environment selection and channel.
 */
using UnityEngine;

public class ApplicationConfig {

	//是否使用测试配置true:是 false:否
    public static bool debugEnabled = false;
	public const bool logEnabled = false;
	public const int enableFormallyEnvironment = 3;
	public const string channel = "001";
}
