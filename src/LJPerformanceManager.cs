/*
 * Reports runtime memory in whole megabytes, device and build details, and a frame rate measured
 * over windows of about one second. One shared instance is built when the type is first used and
 * is reached through Instance. The FPS fields form one running state: UpdateFPS counts frames and
 * refreshes fps once per window, and on each call UpdateAverageFps adds the current fps to a batch
 * that is averaged. Outside the editor the platform, OS, model and version getters read SystemInfo
 * or the global version; inside it they return a single space.
 */
using UnityEngine;

/// <summary>
/// 运行时性能管理器
/// </summary>
public class LJPerformanceManager {
	#region 属性
    protected const int AverageSampleMaxCount = 240;        // 平均值采样最大值

    private static LJPerformanceManager _Instance = new LJPerformanceManager();
    public static LJPerformanceManager Instance {
        get {
            return _Instance;
        }
    }
    //最大测试次数
    protected int maxTestTimes = 10;
    public  int MaxTestTimes {
        get {
            return maxTestTimes;
        }
    }
    protected string maxTestTimesString = "10";
    protected string newMaxTestTimesString = "10";
    #endregion

    #region 功能
    /// <summary>
    /// 返回可用内存
    /// </summary>
    /// <returns>The available memory.</returns>
    public float GetAvailableMemory() {
        if (Application.isEditor) {
            // Bytes are cut down to MB by integer division, so 52,428,800 bytes gives 50 and
            // anything under 1 MB gives 0.
            return (int)(Profiler.usedHeapSize / 1024 / 1024);
        }

        // Passing true makes GC.GetTotalMemory run a collection before it measures, so this figure
        // is the managed heap after collection and the call takes longer.
        return (int)(System.GC.GetTotalMemory(true) / 1024 / 1024);
    }

    public float GetUsedMemory() {
        if (Application.isEditor) {
            return (int)(Profiler.usedHeapSize / 1024 / 1024);
        }

        return (int)(Profiler.usedHeapSize / 1024 / 1024);
    }

    public float GetTotalMemory() {
        
        if (Application.isEditor) {
            return (int)(Profiler.usedHeapSize / 1024 / 1024);
        }

        return (int)(Profiler.usedHeapSize / 1024 / 1024);
    }

    public string GetDevicePlatformString() {
        if (Application.isEditor) {
            return " ";
        }
        return "gpu=" + SystemInfo.graphicsDeviceName;
    }

    public string GetOprationSystemVersion() {

        if (Application.isEditor) {
            return " ";
        }
        return SystemInfo.operatingSystem;
    }

    public string GetDeviceModel() {

        if (Application.isEditor) {
            return " ";
        }
        return  SystemInfo.deviceModel;
    }

    public string GetGameVersion() {

        if (Application.isEditor) {
            return " ";
        }
        return Cymevel.Mercenary2.LJGlobal.Version;
    }

    public string GetSystemInfo() {
        var sb = new System.Text.StringBuilder(string.Empty);

        sb.AppendFormat("{0}\n", SystemInfo.operatingSystem);
        sb.AppendFormat("{0}\n", SystemInfo.processorType);
        sb.AppendFormat("{0}\n", SystemInfo.graphicsDeviceName);
        sb.AppendFormat("System Memory Size: {0} Mb\n", SystemInfo.systemMemorySize);
        sb.AppendFormat("Graphics Memory Size: {0} Mb\n", SystemInfo.graphicsMemorySize);
        sb.AppendFormat("Graphics Pixel Fillrate: {0}\n", SystemInfo.graphicsPixelFillrate);
        sb.AppendFormat("Graphics Device Version: {0}\n", SystemInfo.graphicsDeviceVersion);
        sb.AppendFormat("Screen Size: {0} x {1}\n", Screen.width, Screen.height);
        sb.AppendFormat("Persistent data path: {0}\n", Application.persistentDataPath);
        sb.AppendFormat("Steaming asset data path: {0}\n", Application.streamingAssetsPath);

        return sb.ToString();
        
    }
    #endregion

    #region FPS
    /// <summary>
    /// Set when the shared instance is created, so the first FPS window runs from then, not from
    /// the first UpdateFPS call.
    /// </summary>
    protected float lastTime = Time.realtimeSinceStartup;
    protected float lastFps;
    protected float fps;
    protected int frames;

    // 平均FPS
    protected float averageFps;
    protected float averageFpsTotal;
    protected int averageSampleCount;

    protected bool hasCollectedInfo;

    protected GUIStyle guiStyle;

    // 更新
    public void Update() {
    }

    // 更新FPS
    protected void UpdateFPS() {
        frames++;

        var curTime = Time.realtimeSinceStartup;
        // A window closes only after more than one second. For example, 61 frames counted across
        // 1.02 s gives an fps of about 59.8.
        if (curTime > lastTime + 1.0f) {
            lastFps = fps;
            fps = frames / (curTime - lastTime);
            frames = 0;
            lastTime = curTime;
        }

        if (!hasCollectedInfo) {
            UpdateAverageFps();
            if (averageFps > 0 && averageFps < 24.0f) {
            }
        }
    }

    // 更新平均FPS
    protected void UpdateAverageFps() {
        // Skips calls made before the first window has closed, while fps is still 0, so they do
        // not pull the average down.
        if (fps <= 0) {
            return;
        }

        averageFpsTotal += fps;
        averageSampleCount++;

        // The average is published only once more than 240 samples are in, on the 241st call, and
        // then the batch restarts. Until then averageFps keeps its old value.
        if (averageSampleCount > AverageSampleMaxCount) {
            averageFps = averageFpsTotal / averageSampleCount;
            averageFpsTotal = 0;
            averageSampleCount = 0;
        }
    }

    public string FpsStr {
        get {
            // The floor on fps keeps the division finite: at fps 0 it reports 100000000 ms, and at
            // 50 FPS the text reads "20.0ms 50.00FPS".
            var ms = 1000 / Mathf.Max(fps, 0.00001f);
            return string.Format("{0:f1}ms {1:f2}FPS", ms, fps);
        }
    }

    public bool IsFpsChanged { 
        get {
            // Compares the last two windows, so it stays true for the whole window after a change,
            // not just for the frame where fps was updated.
            return !Mathf.Approximately(lastFps, fps);
        }
    }

    public float Fps {
        get {
            return fps;
        }
    }
    #endregion

    #region GUI
    public void OnGUI() {
    }
    #endregion
}
