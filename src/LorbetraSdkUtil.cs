/*
 * Bridges the game to ad calls on the Android activity through a lazily created, scene-persistent
 * singleton. CreateAd stores a callback for each ad position, then asks the activity to show the
 * ad. It passes this object's name and the method OnAdCallback, which receives a "position|code"
 * string. IsEnabledAd queries the activity directly and returns false if the call throws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// unity通过反射调用安卓SDK的代码
/// </summary>
public enum AdPosition {
    BannerHome,     //横幅
    OfflineReward,  //离线奖励
    NextLevel,
    }

public class LorbetraSdkUtil : MonoBehaviour {
	
    /// <summary>
    /// This name goes to Java as the reply target, so it must match the GameObject that GetInstance
    /// creates.
    /// </summary>
    public const string CALLBACK_OBJ = "LorbetraSdkUtil";

    // 单例的实例;
    private static LorbetraSdkUtil instance;

    //记录回调
    private Dictionary<string, Action<bool>> callbackMap = new Dictionary<string, Action<bool>>();
    
    public static LorbetraSdkUtil GetInstance() {
        if (instance == null) {
           // AddComponent runs Awake at once, and Awake sets instance, so the return below gets
           // the new component.
           new GameObject(CALLBACK_OBJ).AddComponent<LorbetraSdkUtil>();
        }
        return instance;
    }


    // 在游戏对象第一次加载的时候初始化实例;
    void Awake() {
        // DontDestroyOnLoad让obj在切换场景的时候不被销毁, 以便数据在全局使用;
        DontDestroyOnLoad(gameObject);
        // 把实例instance指向当前对象;
        instance = this;
    }

    private void OnDestroy() {
        // Clearing the reference lets the next GetInstance build a fresh object.
        instance = null;
    }
    
	//展示广告的回调
	public void OnAdCallback(string positionAdResult) {
        // Example: "NextLevel|1" calls back false; "NextLevel" with no code counts as "0", which
        // means true.
        string[] parts = positionAdResult.Split('|');
        string adPosition = parts[0];
        string resultCode = parts.Length > 1 ? parts[1] : "0";    
        // Entries are not removed after use, so a later reply for the same position calls the same
        // callback again.
        if (callbackMap.ContainsKey(adPosition) && callbackMap[adPosition] != null) {
            callbackMap[adPosition](resultCode == "0");
        }
    }


    /// <summary>
    /// 广告创建
    /// </summary>
    /// <param name="callback">cb   true请求广告成功   false请求广告失败</param>
    public void CreateAd(string adPositionName, Action<bool> callback = null) {
        try {           
            // Storing the callback before the Java call replaces any earlier callback for this
            // position.
            callbackMap[adPositionName] = callback;
            using (var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                var activityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                activityObject.Call("unityShowAd", adPositionName, CALLBACK_OBJ, "OnAdCallback");  //调用sdk展示广告接口
            }
        } catch (Exception e) {
            Debug.LogError("Unity-ShowAD:" + e);
            // On failure the caller gets false right away, while the stored callback stays in the
            // map.
            if (callback != null) {
                callback(false);
            }
        }
    }


    /// <summary>
    /// 是否启用广告 true请求广告成功，false广告未启用
    /// </summary>
    public bool IsEnabledAd(string adPositionName) {
        bool result = false;
        try {
             using (var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                var activityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                result = activityObject.Call<bool>("unityIsEnabledAd", adPositionName);
            }            
        } catch (Exception e) {
            Debug.LogError("Unity-IsEnabledAd:" + e);
        }
        return result;
    }
}
