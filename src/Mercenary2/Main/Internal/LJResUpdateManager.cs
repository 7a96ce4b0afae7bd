/*
 * Drives the startup resource update: a game-info query supplies the download URL, the server
 * resource version and a low-speed threshold. A chain of coroutines then compares versions, loads
 * the server and client resource lists, and builds mResToDownload from their difference plus the
 * continue and failed-file records. RegroupDownloadList splits that set into priority buckets 1 to
 * 4. Update, called each frame, starts a Download coroutine whenever mDoNextDownload is set.
 * Fetched bundles pass through mWritingList to a background thread that decompresses them under
 * the persistent data path and raises mDoNextDownload again. That thread hands WWW disposal and
 * per-resource callbacks back to Update through locked lists.
 */
#region

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Data.ProtectedData;
using SevenZip.Compression.LZMA;
using UnityEngine;

#endregion

// ResourceUpdate machine ResUpdateList,client
// output ClientResUpdateList, list that updated from old version to newest
// ClientResUpdateList does not necessary contain ResUpdateList, client can
// clear the old resource and list. 
// Ues a manager to control the update proceduce
// 1.manager accept the newest version number from server, check local 
//   version number and decide whether update or not
// 2.manger get the newest ResUpdateList and client ResUpdateList
// 3.manager gen ResToDownload to know which file to be downloaded

namespace Cymevel.Mercenary2.Main.Internal
{
    public class LJResUpdateManager
    {
        #region Variables

        private static string mVersionFile = "ResVersion";
        private static string mUpdateResFile = "ResUpdateList";
        /// <summary>
        /// OnDataQueried overwrites this with the Android resource URL from the game-info reply
        /// before CheckLocalVersion starts the request chain.
        /// </summary>
        private static string mHttpPath = "http://127.0.0.1:8081/";
        /// <summary>
        /// Appended to mPersistantPath with no separator in between, which is why this name and the
        /// next one carry their own leading slash.
        /// </summary>
        private static string mContinusFileName = @"/Continue.txt";
        private static string mFailedDownloadedFileName = @"/FailedFile.txt";
        /// <summary>
        /// Added to every remote file name, so the list, version and resource requests all fetch
        /// asset bundles.
        /// </summary>
        private static string mExt = ".bundle";
        /// <summary>
        /// The newer of the built-in and persisted resource lists, chosen in PickClientResList; the
        /// server list is compared against it to find what must be fetched.
        /// </summary>
        private LJResUpdateList mClientResList;
        private LJResUpdateList mServerResList = new LJResUpdateList();
        /// <summary>
        /// Server resource version from the game-info reply. SaveVersionFile writes it to disk only
        /// when every bucket has been emptied, so an interrupted update keeps the old local version
        /// and re-checks on the next start.
        /// </summary>
        private int mVersionData = 1;
        /// <summary>
        /// Resources whose server entry differs from the client list, plus ones brought back by
        /// AddFailedFile. RegroupDownloadList skips any index already in mDownloadedFiles.
        /// </summary>
        private List<LJUpdateRes> mResToDownload;

        /// <summary>
        /// Index to version of every resource already decompressed to disk. The writing thread and
        /// the main thread both touch it under mDataLocker, and SaveContinueFile persists it so a
        /// restart does not fetch these again.
        /// </summary>
        private Dictionary<int, int> mDownloadedFiles = new Dictionary<int, int>();
        /// <summary>
        /// Keyed by loadpoint 1 to 4. The head of the lowest-numbered non-empty bucket is the next
        /// file Download fetches, and Download removes the entry as soon as the request ends,
        /// before the file is written.
        /// </summary>
        private Dictionary<int, List<LJUpdateRes>> mPriorityDownloadList = new Dictionary<int, List<LJUpdateRes>>();
        /// <summary>
        /// Index to version of resources that exhausted their retries or failed to decompress;
        /// mirrored to the failed-file record by SaveFailedFile.
        /// </summary>
        private Dictionary<int, int> mFailedFiles = new Dictionary<int, int>();
        /// <summary>
        /// Loop condition of the writing thread: RunThread clears it before starting the thread,
        /// and Download sets it once all buckets are empty, which ends the thread.
        /// </summary>
        private bool mFinishWriting = true;
        /// <summary>
        /// Polled by Update each frame to start the next Download. Download clears it first; the
        /// writing thread, the retry paths and ContinueDownload raise it again.
        /// </summary>
        private bool mDoNextDownload = false;
        private Thread mWritingThread;
        /// <summary>
        /// Denominator of the forced-update progress; the numerator is this total minus what is
        /// left in bucket 1.
        /// </summary>
        private int mForceUpdateTotal = 0;
        private bool mDoUpdateForcingProgress = false;
        public bool IsOldPlayer = false;
        /// <summary>
        /// Start of the 60-second window in which Download adds to mDownloadSize and after which
        /// Update sends the first statistic.
        /// </summary>
        private DateTime mBeginDownloadTime = DateTime.Now;
        private long mDownloadSize = 0;//单位byte
        private bool mIsAllOver = false;
        public Data.Net.LJNetManager NetMgr;

        /// <summary>
        /// One callback per resource index: Download calls it with false when a file is abandoned,
        /// and Update calls it with true once the writing thread has finished the file.
        /// </summary>
        private Dictionary<int, OnResDownloaded> mResDownloadedCb = new Dictionary<int, OnResDownloaded>();
        /// <summary>
        /// Set when a resource marked force_update runs out of retries. Download then stops raising
        /// mDoNextDownload, and the OK button quits the application.
        /// </summary>
        private bool mFatalFileMiss;

        /// <summary>
        /// Compared with the Version of the cached server list in GetServerUpdateList; only
        /// GetServerResVersion assigns it.
        /// </summary>
        private int mServerVer = 0;
        /// <summary>
        /// Larger of the persisted and built-in versions. It is also the first field of the
        /// reserved-total record, so a stored total is reused only for the same local version.
        /// </summary>
        private int mLocalVer = 0;
        private string mPersistantPath = string.Empty;

        /// <summary>
        /// Guards mDownloadedFiles, mFailedFiles and the continue file across the main thread and
        /// the writing thread; most writes of mDoNextDownload take it too.
        /// </summary>
        private UnityEngine.Object mDataLocker = new UnityEngine.Object();
        /// <summary>
        /// Each item is {downloaded bytes, resource path, LJUpdateRes, WWW}. Download enqueues
        /// items, and the writing thread reads them back by position in that order.
        /// </summary>
        private Queue<object[]> mWritingList = new Queue<object[]>();

        private bool _CanGo;
        /// <summary>
        /// Bytes of completed downloads since the start, the estimated bytes of the file now in
        /// flight, and the sum of both at the last one-second sample. Update turns the difference
        /// into a speed sample.
        /// </summary>
        private long mCurAccDownload;
        private long mCurDownloadingSize;
        private long mLastSecondDownload;
        private float mCurTime;
        private int mLowSpeedValue;
        private float mDotTime;
        private int mDotCount;
        /// <summary>
        /// When not zero, GetNeedUpdateNum returns this instead of counting the buckets, so the
        /// displayed total survives restarts while the lists shrink.
        /// </summary>
        private int ReservedTotal;
        private AndroidJavaClass jc;
        private AndroidJavaObject jo;
        private float _GCTime;
        private bool mThreadOver = false;
        private bool _HoldUntilLoginS1;
        private bool _Stat1Sent;
        private bool _HoldUntilLoginS2;
        private bool _HoldUntilLoginS3;
        private bool _S3Time;
        private bool _S4BeginTime;
        /// <summary>
        /// Count of all pending files taken when an update panel is shown; Stat4Upload reports it.
        /// Stays -1 until a panel is shown.
        /// </summary>
        private int mResLeft = -1;

        /// <summary>
        /// Empty means statistics are held back; after a report is sent its state number is
        /// appended, so a value of "x" becomes "x,1" after the first report.
        /// </summary>
        public string _UpdateStat = string.Empty;//no upload

        /// <summary>
        /// The last five one-second byte counts at most; DownloadSpeed averages them.
        /// </summary>
        private Queue<long> mDownloadedSizes = new Queue<long>();
        /// <summary>
        /// PlayerPrefs key holding "localVersion|total|priority", written by CheckTotalReserve.
        /// </summary>
        private string TotalKey = "ResUpdateNum";
        private string _GamePreFix = "Heros_Titans_CymeVel";

        /// <summary>
        /// WWW objects finished by the writing thread, disposed later by Update on the main thread.
        /// </summary>
        private List<WWW> dispose_wwws = new List<WWW>();

        /// <summary>
        /// Indices the writing thread has saved; Update fires their registered callbacks with true
        /// and clears the list.
        /// </summary>
        private List<int> _FinishedResID = new List<int>();

        #endregion

        /// <summary>
        /// persistentDataPath is read here and cached, so the writing thread builds its paths from
        /// the stored string rather than calling the Unity API itself.
        /// </summary>
        public LJResUpdateManager()
        {
            CanGo = false;
            mPersistantPath = Application.persistentDataPath;
            InterputByDiskSpace = false;
            mBeginDownloadTime = DateTime.Now;
        }

        #region Property

        public UpdateResState UpdateState { get; private set; }

        /// <summary>
        /// Assigning any value, even the same one, runs CheckUploadHold so that reports deferred
        /// while this was empty are sent. SetStatUpload writes the backing field directly and does
        /// not trigger that.
        /// </summary>
        public string UpdateStat
        {
            get { return _UpdateStat; }
            set
            {
                _UpdateStat = value;


                CheckUploadHold();

            }
        }

        /// <summary>
        /// Setting true hides the "checking for updates" label under UI Root; setting false only
        /// stores the flag.
        /// </summary>
        public bool CanGo
        {
            get { return _CanGo; }
            private set
            {
                _CanGo = value;
                if (_CanGo)
                {
                    GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelLoading/LJUILabelLoadingUpdate").gameObject.SetActive(false);
                }
            }
        }

        public bool InterputByDiskSpace { get; private set; }

        /// <summary>
        /// Bytes per second averaged over the stored one-second samples. For samples 1000, 2000 and
        /// 3000 it returns 2000, and 0 before the first sample exists.
        /// </summary>
        public float DownloadSpeed
        {
            get
            {
                if (mDownloadedSizes.Count == 0)
                    return 0;
                else
                {
                    long acc = 0;
                    foreach (long v in mDownloadedSizes)
                    {
                        acc += v;
                    }
                    return (float)acc / mDownloadedSizes.Count;
                }
            }
        }

        public int LowSpeedValue { get { return mLowSpeedValue; } }

        #endregion

        #region Public Function

        /// <summary>
        /// Entry point of the update. It clears primary files for a new APK, shows the checking
        /// label, then asks the data layer for game info. Everything after that continues
        /// asynchronously in OnDataQueried.
        /// </summary>
        public void BeginResUpdateCheck()
        {
            NewApkProcess();

            UpdateState = UpdateResState.enum_UpdateRes_CheckVersion;

            ShowUpdatePanelWithCheckingTips();

            CanGo = false;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtGameInfo,
                                                                        OnDataQueried, new LJData.QPAll()));
        }

        /// <summary>
        /// Runs once per APK version, tracked by a PlayerPrefs key made of a fixed prefix and
        /// LJGlobal.ApkVersion. The persisted resource list is loaded, and the persisted copy of
        /// every entry whose path contains "Primary_" is deleted if it lies under the persistent
        /// path. The key is set even when no list file exists, so later launches of the same APK
        /// skip this.
        /// </summary>
        private void NewApkProcess()
        {
            string key = _GamePreFix + LJGlobal.ApkVersion;

            if (!PlayerPrefs.HasKey(key))
            {

                string listPath = mPersistantPath + "/" + mUpdateResFile;

                if (File.Exists(listPath))
                {
                    LJResUpdateList t = new LJResUpdateList();
                    AssetBundle bundle = AssetBundle.CreateFromFile(listPath);
                    t.Init(bundle.mainAsset.ToString());
                    foreach (KeyValuePair<int, LJUpdateRes> kp in t.ResList)
                    {
                        if (kp.Value.path.Contains("Primary_"))
                        {
                            string result = mPersistantPath + "/" + kp.Value.path;
                            if (IsUnderPersistentPath(result) && File.Exists(result))
                            {
                                File.Delete(result);

                            }
                        }
                    }
                    // Unload(true) also frees the objects loaded from the list bundle, since only
                    // the text parsed into t is needed.
                    bundle.Unload(true);
                }
                PlayerPrefs.SetInt(key, 1);
            }
        }

        /// <summary>
        /// Hides the forced-update panel, shows the connect-loading panel and lets startup continue
        /// through CanGo. BeginDownload calls it directly when bucket 1 is already empty.
        /// </summary>
        public void CloseForceUpdatingPanel()
        {
            GameObject go = GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate").gameObject;
            if (go != null)
            {
                go.SetActive(false);
            }
            GameObject loading = GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelConnectLoading").gameObject;
            if (loading != null)
            {
                loading.SetActive(true);
            }

            CanGo = true;
        }

        private void ShowUpdatePanelWithCheckingTips()
        {
            try
            {
                SystemLanguage sl = Application.systemLanguage;
                UILabel infoLabel = GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelLoading/LJUILabelLoadingUpdate").gameObject.GetComponent<UILabel>();

                if (sl == SystemLanguage.Chinese)
                    infoLabel.text = "正在检测更新资源";
                else if (sl == SystemLanguage.Russian)
                    infoLabel.text = "Идет поиск обновлений";
                else if (sl == SystemLanguage.French)
                    infoLabel.text = "Vérification des mises à jour";
                else if (sl == SystemLanguage.German)
                    infoLabel.text = "Überprüfung auf Updates";
                else if (sl == SystemLanguage.Czech)
                    infoLabel.text = "Vyhledávám aktualizace";
                else if (sl == SystemLanguage.Greek)
                    infoLabel.text = "Έλεγχος για ενημέρωση";
                else if (sl == SystemLanguage.Italian)
                    infoLabel.text = "Verifica aggiornamento";
                else if (sl == SystemLanguage.Polish)
                    infoLabel.text = "Sprawdzanie dostępnych aktualizacji";
                else if (sl == SystemLanguage.Portuguese)
                    infoLabel.text = "Procurando atualizações";
                else if (sl == SystemLanguage.Romanian)
                    infoLabel.text = "Verificare actualizare";
                else if (sl == SystemLanguage.Spanish)
                    infoLabel.text = "Buscando actualizaciones";
                else if (sl == SystemLanguage.Turkish)
                    infoLabel.text = "Güncellemeler denetleniyor";
                else
                    infoLabel.text = "CheckResource";
            }
            catch (Exception ex)
            {
                LJCatchCrash.OnPostException("Error on ShowUpdatePanelWithCheckingTips  ", ex.ToString(), LogType.Exception);
            }
        }

        /// <summary>
        /// Handler for the forced-update OK button, which is shown in three situations. After a
        /// fatal miss it quits. After a disk-space pause it re-checks free space and, if the space
        /// is back, resumes downloading and hides the button again. Otherwise bucket 1 is finished,
        /// so it lets startup continue and drops the reserved total.
        /// </summary>
        private void OnForceUpdatingOKPressed(object obj)
        {

            if (mFatalFileMiss)
            {
                Application.Quit();
            }
            else if (InterputByDiskSpace)
            {
                CheckDiskSpace();
                if (!InterputByDiskSpace)
                {
                    ContinueDownload();
                    GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk").gameObject.SetActive(false);
                    SetDownloadText();
                }
            }
            else
            {
                CanGo = true;
                RemoveReserve();
            }

        }

        private void SetButtonText()
        {
            SystemLanguage sl = Application.systemLanguage;
            if (sl == SystemLanguage.Chinese)
                GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk/LJUILabelOk").gameObject.GetComponent<UILabel>().text = "确定";
            else if (sl == SystemLanguage.Russian)
                GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk/LJUILabelOk").gameObject.GetComponent<UILabel>().text = "ОК";
            else if (sl == SystemLanguage.Spanish)
                GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk/LJUILabelOk").gameObject.GetComponent<UILabel>().text = "Aceptar";
            else if (sl == SystemLanguage.Turkish)
                GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk/LJUILabelOk").gameObject.GetComponent<UILabel>().text = "Tamam";
            else
                GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk/LJUILabelOk").gameObject.GetComponent<UILabel>().text = "OK";
        }

        /// <summary>
        /// Called every frame by Update while mDoUpdateForcingProgress is set. When cur reaches
        /// total it swaps the status label for the OK button and clears that flag, so this is the
        /// last call.
        /// </summary>
        private void UpdateForceUpdatingProgress(int cur, int total)
        {
            SystemLanguage sl = Application.systemLanguage;
            if (cur == total)
            {
                Transform t = GameObject.Find("UI Root").transform;
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk").gameObject.SetActive(true);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.SetActive(false);
                SetButtonText();
                mDoUpdateForcingProgress = false;
            }

            // A fatal miss stops the download chain, so the OK button is shown here even though
            // cur never reaches total; pressing it quits.
            if (mFatalFileMiss)//only activate button
            {
                UILabel tips = GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceExplain").gameObject.GetComponent<UILabel>();

                if (sl == SystemLanguage.Chinese)
                    tips.text = "资源下载失败，请重新登陆游戏下载";
                else if (sl == SystemLanguage.Russian)
                    tips.text = "Ресурс загрузки ошибку. Пожалуйста, перезагрузите игру, чтобы продолжить загрузку.";
                else if (sl == SystemLanguage.French)
                    tips.text = "Ressource téléchargement erreur. S'il vous plaît redémarrer le jeu pour continuer à télécharger.";
                else if (sl == SystemLanguage.German)
                    tips.text = "Ressourcen Download Fehler. Bitte starten Sie das Spiel, damit Sie auch weiterhin.";
                else if (sl == SystemLanguage.Czech)
                    tips.text = "Zdrojích stahování chybu. Prosím restartujte hru pokračovat ve stahování.";
                else if (sl == SystemLanguage.Greek)
                    tips.text = "Resource λήψη σφάλμα. Παρακαλώ κάντε επανεκκίνηση του παιχνιδιού για να συνεχίσετε τη λήψη.";
                else if (sl == SystemLanguage.Italian)
                    tips.text = "Risorsa scaricamento errore. Riavviare il gioco per continuare a scaricare.";
                else if (sl == SystemLanguage.Polish)
                    tips.text = "Zasobów pobieranie błąd. Proszę ponownie uruchomić grę, aby kontynuować pobieranie.";
                else if (sl == SystemLanguage.Portuguese)
                    tips.text = "Recurso download erro. Por favor, reinicie o jogo para continuar o download.";
                else if (sl == SystemLanguage.Romanian)
                    tips.text = "Resurse descărcarea eroare. Vă rugăm să reporniți jocul să continue descărcarea.";
                else if (sl == SystemLanguage.Spanish)
                    tips.text = "Recurso error al descargar. Por favor, reinicie el juego para continuar la descarga.";
                else if (sl == SystemLanguage.Turkish)
                    tips.text = "Hatayı indirirken kaynak. Indirmeye devam etmek için oyunu yeniden başlatın.";
                else
                    tips.text = "Resource downloading error. Please restart the game to continue downloading.";

                GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk").gameObject.SetActive(true);
            }

            // The disk-space pause also shows the button; OnForceUpdatingOKPressed resumes only if
            // CheckDiskSpace then finds enough room.
            if (InterputByDiskSpace)
            {
                UILabel tips = GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceExplain").gameObject.GetComponent<UILabel>();

                if (sl == SystemLanguage.Chinese)
                    tips.text = "磁盘剩余空间不足，请释放足够的空间";
                else if (sl == SystemLanguage.Russian)
                    tips.text = "Не хватает места для хранения , чтобы продолжить загрузку. Пожалуйста, попробуйте еще \u200B\u200Bраз, когда больше места доступны";
                else if (sl == SystemLanguage.French)
                    tips.text = "Pas assez d' espace de stockage pour continuer le téléchargement . S'il vous plaît réessayer quand plus d'espace est disponible";
                else if (sl == SystemLanguage.German)
                    tips.text = "Nicht genügend Speicherplatz , um Download fortzusetzen. Bitte versuchen Sie es erneut , wenn mehr Platz zur Verfügung steht";
                else if (sl == SystemLanguage.Czech)
                    tips.text = "Není dostatek úložného prostoru , aby i nadále stahování . Zkuste to prosím znovu, když je k dispozici více místa";
                else if (sl == SystemLanguage.Greek)
                    tips.text = "Δεν υπάρχει αρκετός χώρος αποθήκευσης για να συνεχίσετε τη λήψη . Δοκιμάστε ξανά όταν υπάρχει διαθέσιμος χώρος";
                else if (sl == SystemLanguage.Italian)
                    tips.text = "Non abbastanza spazio per continuare il download. Riprova quando più lo spazio è disponibile";
                else if (sl == SystemLanguage.Polish)
                    tips.text = "Nie wystarczająco dużo miejsca , aby kontynuować pobieranie. Spróbuj ponownie, gdy dostępne jest więcej przestrzeni";
                else if (sl == SystemLanguage.Portuguese)
                    tips.text = "Não o suficiente espaço de armazenamento para continuar download. Por favor, tente novamente quando mais espaço disponível";
                else if (sl == SystemLanguage.Romanian)
                    tips.text = "Nu spațiu de stocare suficient pentru a continua descărcare . Vă rugăm să încercați din nou , atunci când mai mult spațiu este disponibil";
                else if (sl == SystemLanguage.Spanish)
                    tips.text = "No hay suficiente espacio de almacenamiento para continuar la descarga. Por favor, inténtelo de nuevo cuando es más espacio disponible.";
                else if (sl == SystemLanguage.Turkish)
                    tips.text = "Yeterli depolama alanı indir devam etmek . Daha fazla alan kullanılabilir olduğunda tekrar deneyin";
                else
                    tips.text = "Not enough storage space to continue download. Please try again when more space is available.";

                GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk").gameObject.SetActive(true);
                SetButtonText();
            }
            Transform t1 = GameObject.Find("UI Root").transform;
            // For cur 7 and total 10 the label reads "7/10" and the bar value is 0.7.
            t1.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIProgressHeroNoGain0/LJUILabelNumber0").gameObject.GetComponent<UILabel>().text = string.Format("{0}/{1}", cur, total);
            t1.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIProgressHeroNoGain0").gameObject.GetComponent<UIProgressBar>().value = (float)cur / (float)total;

            // The status text is refreshed at most once a second. The dot string is always three
            // characters: mDotCount % 3 + 1 dots padded with spaces, so a count of 4 gives two
            // dots and one space.
            if (Time.time - mDotTime >= 1f)
            {
                mDotCount++;
                mDotTime = Time.time;
                StringBuilder dot = new StringBuilder();
                for (int i = 0; i <= mDotCount % 3; i++)
                    dot.Append(".");
                for (int i = 0; i < 2 - mDotCount % 3; i++)
                    dot.Append(" ");

                string text = string.Empty;
                // DownloadSpeed is in bytes per second and mLowSpeedValue comes from the game-info
                // reply. Before any sample exists the speed is 0, which also selects the
                // slow-network text.
                if (DownloadSpeed <= mLowSpeedValue)//low speed,warning
                {
                    if (sl == SystemLanguage.Chinese)
                        text = "当前网络环境较差，请耐心等待" + dot.ToString();
                    else if (sl == SystemLanguage.Russian)
                        text = "Сеть медленное соединение . Пожалуйста, подождите" + dot.ToString();
                    else if (sl == SystemLanguage.French)
                        text = "Le réseau est la connexion est lente . S'il vous plaît, attendez" + dot.ToString();
                    else if (sl == SystemLanguage.German)
                        text = "Die Netzwerkverbindung langsam ist . Warten Sie mal" + dot.ToString();
                    else if (sl == SystemLanguage.Czech)
                        text = "Síť je připojení je pomalé . Prosím, čekejte" + dot.ToString();
                    else if (sl == SystemLanguage.Greek)
                        text = "Το δίκτυο είναι η σύνδεση είναι αργή . Παρακαλώ περιμένετε" + dot.ToString();
                    else if (sl == SystemLanguage.Italian)
                        text = "La rete è la connessione è lenta . Attendere prego" + dot.ToString();
                    else if (sl == SystemLanguage.Polish)
                        text = "Sieć jest połączenie jest wolne . Proszę czekać" + dot.ToString();
                    else if (sl == SystemLanguage.Portuguese)
                        text = "A rede é uma conexão é lenta. Por favor, aguarde" + dot.ToString();
                    else if (sl == SystemLanguage.Romanian)
                        text = "Rețeaua este conexiunea este lentă . Va rugam asteptati" + dot.ToString();
                    else if (sl == SystemLanguage.Spanish)
                        text = "La red es la conexión es lenta. Por favor espera" + dot.ToString();
                    else if (sl == SystemLanguage.Turkish)
                        text = "Ağ bağlantısı yavaş olmasıdır. Lütfen bekleyin" + dot.ToString();
                    else
                        text = "The network is connection is slow. Please wait" + dot.ToString();
                }
                else
                {
                    // Bytes per second divided by 1024 and printed unrounded with the "Kb/s"
                    // suffix.
                    if (sl == SystemLanguage.Chinese)
                        text = "当前下载速度：" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.Russian)
                        text = "скорость загрузки:" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.French)
                        text = "Vitesse de téléchargement:" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.German)
                        text = "Download-Geschwindigkeit:" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.Czech)
                        text = "rychlost stahování: " + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.Greek)
                        text = "Η ταχύτητα λήψης:" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.Italian)
                        text = "la velocità di download:" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.Polish)
                        text = "prędkość pobierania:" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.Portuguese)
                        text = "velocidade de download:" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.Romanian)
                        text = "viteză de descărcare:" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.Spanish)
                        text = "La velocidad de descarga:" + DownloadSpeed / 1024f + "Kb/s";
                    else if (sl == SystemLanguage.Turkish)
                        text = "indirme hızı: " + DownloadSpeed / 1024f + "Kb/s";
                    else
                        text = "Download speed: " + DownloadSpeed / 1024f + "Kb/s";
                }


                GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = text;
            }
        }

        /// <summary>
        /// Shows the update UI for a priority. Priority 1 uses the blocking forced-update panel
        /// driven by Update. Other priorities open the log-down panel through a UI message, passing
        /// pri and the completion callback as its argument.
        /// </summary>
        public void ShowUpdatePanelWithPriority(int pri, OnAllResDownloaded allResDownloadedAction = null)
        {
            _S4BeginTime = true;
            // Snapshot of the pending count over all buckets, which Stat4Upload reports. Because
            // it is taken before CheckTotalReserve below, it can be an earlier reserved total
            // rather than a fresh count.
            mResLeft = GetNeedUpdateNum(4);

            // Nothing left in any bucket marks the whole update as over.
            if (mResLeft == 0)
            {
                mIsAllOver = true;
            }

            if (pri == 1)
            {
                //prepare and pop up ForceUpdate-type panel

                Transform t = GameObject.Find("UI Root").transform;

                GameObject go = GameObject.Find("UI Root").transform.Find("Camera/LJUIPanelResourceUpdate").gameObject;
                if (go != null)
                {
                    go.SetActive(true);
                }
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIProgressHeroNoGain0").gameObject.SetActive(true);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk").gameObject.SetActive(false);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.SetActive(true);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIButtonOk").gameObject.GetComponent<UIButton>().AddMessageListener(this, OnForceUpdatingOKPressed);

                // Fills the texts with the mForceUpdateTotal held at this moment, which
                // BeginDownload set to the bucket-1 count. The line below may then replace it with
                // a reserved total.
                SetDownloadText();

                mDotTime = Time.time;
                mDotCount = 0;
                // After CheckTotalReserve, GetNeedUpdateNum(1) returns the reserved total, so a
                // restart after 3 of 10 forced files were fetched still shows 10 as the total.
                CheckTotalReserve(1);

                mForceUpdateTotal = GetNeedUpdateNum(1);
            }
            else
            {
                // Old players get the state-4 statistic as soon as a non-forced panel opens.
                if (IsOldPlayer)
                {
                    Stat4Upload();
                }

                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;
                arg.obj = new object[] { pri, allResDownloadedAction };
                CheckTotalReserve(pri);

                LJGame.Instance.SendMessage(this, MsgTarget.UI,//LJUIPanelResourceUpdateLogDown 
                    new LJMsgUIShow((byte)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.UIPanelResourceUpdateLogDown, arg));

            }
        }

        #region Reserved

        /// <summary>
        /// Deletes the stored total so the next CheckTotalReserve counts the buckets again.
        /// </summary>
        public void RemoveReserve()
        {
            if (PlayerPrefs.HasKey(TotalKey))
            {
                PlayerPrefs.DeleteKey(TotalKey);
            }
        }

        /// <summary>
        /// Reuses a stored total when it was saved for the same local version and priority.
        /// Otherwise, or when the record cannot be parsed, it recounts and stores a new record. For
        /// example, "12|8|3" with mLocalVer 12 and pri 3 sets ReservedTotal to 8 without counting.
        /// </summary>
        public void CheckTotalReserve(int pri)
        {
            if (PlayerPrefs.HasKey(TotalKey))
            {
                try
                {
                    string[] args = PlayerPrefs.GetString(TotalKey).Split('|');
                    int ver = int.Parse(args[0]);
                    int total = int.Parse(args[1]);
                    int oldpri = int.Parse(args[2]);

                    if (mLocalVer == ver && pri == oldpri)
                    {
                        ReservedTotal = total;
                        return;
                    }
                    else
                    {
                        RemoveReserve();
                    }
                }
                catch (Exception)
                {
                    RemoveReserve();
                }
            }


            // Clearing the field first is required, because GetNeedUpdateNum returns any non-zero
            // ReservedTotal instead of counting the buckets.
            ReservedTotal = 0;
            ReservedTotal = GetNeedUpdateNum(pri);
            PlayerPrefs.SetString(TotalKey, mLocalVer + "|" + ReservedTotal + "|" + pri);
        }

        #endregion

        /// <summary>
        /// Sets the forced-update panel's title, explanation and status text for the system
        /// language, with English as the fallback; the explanation embeds mForceUpdateTotal.
        /// </summary>
        private void SetDownloadText()
        {
            SystemLanguage sl = Application.systemLanguage;
            Transform t = GameObject.Find("UI Root").transform;
            UILabel tips = t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceExplain").gameObject.GetComponent<UILabel>();
            
            if (sl == SystemLanguage.Chinese)
            {
                tips.text = string.Format("此次更新 {0} 个文件，更新后方可进入游戏。", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "资源更新";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "下载更新中   ";
            }
            else if (sl == SystemLanguage.Russian)
            {
                tips.text = string.Format("Файлов, требующих обновления: {0}. Пожалуйста, подождите.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Обновление ресурсов";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Идет загрузка обновления   ";
            }
            else if (sl == SystemLanguage.French)
            {
                tips.text = string.Format("{0} fichiers à actualiser. Veuillez patienter.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Actualisation des ressources";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Télécharger pour mettre à jour   ";
            }
            else if (sl == SystemLanguage.German)
            {
                tips.text = string.Format("{0} Dateien zu aktualisieren. Bitte warten.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Ressourcen-Update";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Download für Update von   ";
            }
            else if (sl == SystemLanguage.Czech)
            {
                tips.text = string.Format("{0} souborů k\u00A0aktualizaci. Prosím čekejte.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Aktualizace zdrojů";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Stahování aktualizace   ";
            }
            else if (sl == SystemLanguage.Greek)
            {
                tips.text = string.Format("{0} αρχεία πρέπει να ενημερωθούν Παρακαλώ, περιμένετε.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Ενημέρωση πόρων";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Γίνεται λήψη για ενημέρωση   ";
            }
            else if (sl == SystemLanguage.Italian)
            {
                tips.text = string.Format("{0} file da aggiornare. Attendi.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Aggiornamento risorsa";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Download per aggiornamento   ";
            }
            else if (sl == SystemLanguage.Polish)
            {
                tips.text = string.Format("Liczba plików do zaktualizowania: {0} Proszę czekać.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Aktualizacja zasobów";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Pobieranie aktualizacji   ";
            }
            else if (sl == SystemLanguage.Portuguese)
            {
                tips.text = string.Format("{0} arquivos serão carregados. Aguarde.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Atualização dos recursos";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Fazendo o download para aplicar a atualização   ";
            }
            else if (sl == SystemLanguage.Romanian)
            {
                tips.text = string.Format("{0} (de) fișiere de actualizat. Te rugăm așteaptă.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Actualizare resurse";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Descărcare actualizare   ";
            }
            else if (sl == SystemLanguage.Spanish)
            {
                tips.text = string.Format("{0} archivos pendientes de actualizar. Espera.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Actualizar recurso";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Descargando la actualización   ";
            }
            else if (sl == SystemLanguage.Turkish)
            {
                tips.text = string.Format("{0} dosyanın güncellenmesi gerekiyor. Lütfen bekle.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Kaynak Güncellemesi";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Güncelleme verisi indiriliyor   ";
            }
            else
            {
                tips.text = string.Format("{0} files to be updated. Please wait.", mForceUpdateTotal);
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUIImageResourceTltle/LJUILabelTltle").gameObject.GetComponent<UILabel>().text = "Resource Update";
                t.Find("Camera/LJUIPanelResourceUpdate/GameObject/LJUILabelResourceIng").gameObject.GetComponent<UILabel>().text = "Downloading to update    ";
            }
        }

        /// <summary>
        /// Any reply that is not game info ends the update as Done without downloading anything.
        /// Otherwise the server resource version is passed on as the version to compare against.
        /// </summary>
        private void OnDataQueried(LJData data)
        {
            LJPDtGameInfo res = data as LJPDtGameInfo;
            if (res != null)
            {
                //resource url
                mHttpPath = res.GameUrls.ResourceUrlAndroid;

                mVersionData = res.ResourceVersion;
                mLowSpeedValue = res.LowSpeedValue;

                LJCoroutiner.StartCoroutine(CheckLocalVersion(mVersionData));
            }
            else
            {
                UpdateState = UpdateResState.enum_UpdateRes_Done;
            }


        }

        /// <summary>
        /// Only returns true once the state has reached Updating, relying on the enum order in
        /// which Updating comes before Done. After that a missing or empty bucket counts as done.
        /// Querying priority 3 also sends the state-2 statistic as a side effect.
        /// </summary>
        public bool IsPriorityDone(int pri)
        {
            if (pri == 3)
            {
                Stat2Upload();
            }
            // UpdateState must get value from SERVER first == enum_UpdateRes_Updating
            if (UpdateState < UpdateResState.enum_UpdateRes_Updating)
            {
                return false;
            }

            if (mPriorityDownloadList.ContainsKey(pri) && mPriorityDownloadList[pri].Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sums the buckets from pri down to 1, unless a reserved total is set. For bucket sizes 2,
        /// 5, 1 and 7, pri 3 gives 8 and pri 4 gives 15.
        /// </summary>
        public int GetNeedUpdateNum(int pri)
        {
            if (ReservedTotal != 0)
            {
                return ReservedTotal;
            }

            int ret = 0;

            for (; pri > 0; pri--)
            {
                if (mPriorityDownloadList.ContainsKey(pri))
                {
                    ret += mPriorityDownloadList[pri].Count;
                }
            }

            return ret;
        }

        /// <summary>
        /// Same sum as GetNeedUpdateNum but never replaced by the reserved total; Stat2Upload uses
        /// it to report what is really left.
        /// </summary>
        public int GetRealNeedUpdateNum(int pri)
        {
            int ret = 0;

            for (; pri > 0; pri--)
            {
                if (mPriorityDownloadList.ContainsKey(pri))
                {
                    ret += mPriorityDownloadList[pri].Count;
                }
            }

            return ret;
        }

        /// <summary>
        /// Fetches the server version bundle, parses its main asset text as an integer, and
        /// continues into CheckLocalVersion with it. A request error ends the update as Done.
        /// </summary>
        private IEnumerator GetServerResVersion()
        {
            WWW w = new WWW(mHttpPath + mVersionFile + mExt + RandomPostCDNString(Time.renderedFrameCount));

            yield return w;

            if (!string.IsNullOrEmpty(w.error))
            {
                UpdateState = UpdateResState.enum_UpdateRes_Done;
            }
            else
            {
                mServerVer = int.Parse(w.assetBundle.mainAsset.ToString());
                w.assetBundle.Unload(true);

                LJCoroutiner.StartCoroutine(CheckLocalVersion(mServerVer));
            }
        }

        /// <summary>
        /// Decides whether an update is needed. The local version is the larger of the persisted
        /// version file and the built-in one. Without a persisted file the resource lists are
        /// always fetched.
        /// </summary>
        private IEnumerator CheckLocalVersion(int server_ver)
        {
            // The built-in version comes from a text asset under Resources and must parse as an
            // integer; there is no fallback if it does not.
            int inner_version = int.Parse(Resources.Load<TextAsset>(mVersionFile).text);
            string local_version_path = mPersistantPath + "/" + mVersionFile;
            WWW w = null;
            if (File.Exists(local_version_path))
            {
                string version = string.Empty;
                w = new WWW("file:///" + local_version_path);
                yield return w;
                try
                {
                    // The persisted file may be a bundle or plain text; SaveVersionFile writes
                    // plain text, which gives no assetBundle here, so the text branch reads it.
                    if (w.assetBundle == null)
                    {
                        version = w.text;
                    }
                    else
                    {
                        version = w.assetBundle.mainAsset.ToString();
                    }
                    mLocalVer = int.Parse(version);
                    // For a persisted 7 and a built-in 5 the local version is 7; a newer APK with
                    // built-in 9 raises it to 9.
                    mLocalVer = mLocalVer > inner_version ? mLocalVer : inner_version;
                }
                catch (Exception ex)
                {
                    LJCatchCrash.OnPostException("Unexpected Version File: ", ex.ToString(), LogType.Exception);
                    mLocalVer = inner_version;
                }

                // A local version ahead of the server lets startup continue without any download.
                if (mLocalVer > server_ver)
                {
                    UpdateState = UpdateResState.enum_UpdateRes_Done;
                    CanGo = true;
                }
                else if (mLocalVer == server_ver && !File.Exists(mPersistantPath + mFailedDownloadedFileName))
                {
                    UpdateState = UpdateResState.enum_UpdateRes_Done;

                    CanGo = true;
                }
                else
                {
                    GetResUpdateList();
                }
            }
            else
            {
                GetResUpdateList();
            }
        }

        private void GetResUpdateList()
        {
            LJCoroutiner.StartCoroutine(GetServerUpdateList());
        }

        /// <summary>
        /// Gets the server resource list, preferring the cached "_temp" copy when its Version
        /// equals mServerVer. Otherwise it downloads the list and saves it as the new cache. Either
        /// path continues into PickClientResList.
        /// </summary>
        private IEnumerator GetServerUpdateList()
        {
            string path = mPersistantPath + "/" + mUpdateResFile + "_temp";
            bool use_local = false;
            if (File.Exists(path))
            {
                WWW w_local = new WWW("file:///" + path);
                yield return w_local;
                if (string.IsNullOrEmpty(w_local.error))
                {
                    LJResUpdateList temp = new LJResUpdateList();
                    temp.Init(w_local.assetBundle.mainAsset.ToString());
                    temp.SetRawData(w_local.bytes);
                    if (temp.Version == mServerVer)
                    {
                        mServerResList = temp;
                        LJCoroutiner.StartCoroutine(PickClientResList());
                        use_local = true;
                    }
                }
                // Unload(false) frees the bundle but keeps the objects already loaded from it.
                if (w_local.assetBundle != null)
                    w_local.assetBundle.Unload(false);
            }
            if (!use_local)
            {
                // The frame count in the query string gives each list request a different URL.
                WWW w = new WWW(mHttpPath + mUpdateResFile + mExt + RandomPostCDNString(Time.renderedFrameCount));
                yield return w;
                if (!string.IsNullOrEmpty(w.error))
                {
                    UpdateState = UpdateResState.enum_UpdateRes_Done;
                }
                else
                {
                    mServerResList.Init(w.assetBundle.mainAsset.ToString());
                    mServerResList.SetRawData(w.bytes);
                    w.assetBundle.Unload(true);
                    // Saved as "_temp" rather than over the real list file, which Download
                    // replaces only after every resource is written.
                    mServerResList.SaveFile(mPersistantPath + "/" + mUpdateResFile + "_temp");

                    LJCoroutiner.StartCoroutine(PickClientResList());
                }
            }
        }

        /// <summary>
        /// Builds the client-side list from the built-in list and the persisted one, then hands
        /// over to CompareResList. A read error on the persisted file ends the update as Done.
        /// </summary>
        private IEnumerator PickClientResList()
        {
            LJResUpdateList inner_list = new LJResUpdateList();
            inner_list.Init(Resources.Load<TextAsset>("ResUpdateList").text);

            string local_list_path = mPersistantPath + "/" + mUpdateResFile;

            if (File.Exists(local_list_path))
            {
                WWW v_ww = new WWW("file:///" + local_list_path);
                yield return v_ww;
                if (!string.IsNullOrEmpty(v_ww.error))
                {
                    UpdateState = UpdateResState.enum_UpdateRes_Done;
                }
                else
                {
                    LJResUpdateList outer_list = new LJResUpdateList();
                    outer_list.Init(v_ww.assetBundle.mainAsset.ToString());

                    // The persisted list wins only when strictly newer: inner 5 with outer 7 picks
                    // outer, while equal versions keep the built-in list.
                    mClientResList = outer_list.Version > inner_list.Version ? outer_list : inner_list;

                    if (mClientResList == outer_list)
                    {
                        // The chosen persisted list takes the built-in list's primary entries,
                        // matching NewApkProcess, which deletes the persisted primary files.
                        mClientResList.MergePrimary(inner_list);
                    }

                    CompareResList();
                }
            }
            else
            {
                mClientResList = inner_list;
                CompareResList();
            }
        }

        /// <summary>
        /// Moves to the compare state and asks the server list for the resources that differ from
        /// the client list. Restoring earlier progress continues in LoadContinueFile.
        /// </summary>
        private void CompareResList()
        {
            UpdateState = UpdateResState.enum_UpdateRes_UpdateCompare;
            if (mClientResList == null)
            {
                UpdateState = UpdateResState.enum_UpdateRes_Done;
            }

            mResToDownload = mServerResList.CompareToOlderVersion(mClientResList);

            LJCoroutiner.StartCoroutine(LoadContinueFile());
        }

        /// <summary>
        /// Restores the set of already written files from the continue record, then re-adds failed
        /// files, rebuilds the buckets and starts downloading. Each branch, including read and
        /// parse errors, ends with the same three calls.
        /// </summary>
        private IEnumerator LoadContinueFile()
        {
            string local_file_path = mPersistantPath + mContinusFileName;

            if (File.Exists(local_file_path))
            {
                WWW v_ww = new WWW("file:///" + local_file_path);
                yield return v_ww;
                if (!string.IsNullOrEmpty(v_ww.error))
                {
                    UpdateState = UpdateResState.enum_UpdateRes_Done;

                    AddFailedFile();
                    RegroupDownloadList();
                    BeginDownload();
                }
                else
                {
                    try
                    {
                        lock (mDataLocker)
                        {
                            // Records are "index\tversion" lines joined by "\r\n". The '\r' left
                            // at the end by splitting on '\n' is trailing white space that
                            // int.Parse accepts, so "12\t3\r\n15\t4" yields {12: 3, 15: 4}.
                            string[] arr = v_ww.text.Split('\n');

                            foreach (string res in arr)
                            {
                                string[] a = res.Split('\t');

                                mDownloadedFiles[int.Parse(a[0])] = int.Parse(a[1]);
                            }

                            // An entry recorded with a version older than the one now needed is
                            // dropped, so that file is fetched again.
                            foreach (LJUpdateRes res in mResToDownload)
                            {
                                if (mDownloadedFiles.ContainsKey(res.index) && mDownloadedFiles[res.index] < res.ver)
                                {
                                    mDownloadedFiles.Remove(res.index);
                                }
                            }
                        }
                        AddFailedFile();

                        // Rewrites the record so the pruned entries do not come back on a later
                        // start.
                        SaveContinueFile();
                        RegroupDownloadList();
                        BeginDownload();
                    }
                    catch (Exception e)
                    {
                        LJCatchCrash.OnPostException("Error on Parse Continues File ", e.ToString(), LogType.Exception);
                        AddFailedFile();
                        RegroupDownloadList();
                        BeginDownload();
                    }
                }
            }
            else
            {
                AddFailedFile();
                RegroupDownloadList(); 
                BeginDownload();
            }
        }
        #region Failed File
        /// <summary>
        /// Writes mFailedFiles as "index\tversion" lines in the same layout as the continue record,
        /// dropping the final "\r\n". Any error, including one from an empty map, is only reported.
        /// </summary>
        private void SaveFailedFile()
        {
            try
            {

                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<int, int> kp in mFailedFiles)
                {
                    sb.Append(kp.Key.ToString() + '\t' + kp.Value.ToString());
                    sb.Append("\r\n");
                }
                sb.Remove(sb.Length - 2, 2);
                string path = mPersistantPath + mFailedDownloadedFileName;
                File.WriteAllText(path, sb.ToString());
            }
            catch (Exception e)
            {
                LJCatchCrash.OnPostException("Error on SaveFailedFile ", e.ToString(), LogType.Exception);
            }
        }
        private void DeleteFailedFile()
        {
            if (File.Exists(mPersistantPath + mFailedDownloadedFileName))
            {
                try
                {
                    File.Delete(mPersistantPath + mFailedDownloadedFileName);

                }
                catch (Exception e)
                {
                    LJCatchCrash.OnPostException("Error on DeleteFailedFile ", e.ToString(), LogType.Exception);

                }
            }
        }


        /// <summary>
        /// Reads the failed-file record. For each entry it forgets a written copy whose version is
        /// not newer than the failed one, and adds the server's resource to mResToDownload if it is
        /// missing. For example, failed "20\t6" with written {20: 6} removes index 20 and queues it
        /// again. Lines with fewer than two fields are skipped.
        /// </summary>
        private void AddFailedFile()
        {
            if (File.Exists(mPersistantPath + mFailedDownloadedFileName))
            {
                try
                {
                    string text = File.ReadAllText(mPersistantPath + mFailedDownloadedFileName);
                    if (!string.IsNullOrEmpty(text))
                    {
                        string[] arr = text.Split('\n');
                        if (arr.Length > 0)
                        {
                            foreach (string line in arr)
                            {
                                string[] id_ver = line.Split('\t');
                                if (id_ver.Length > 1)
                                {
                                    int id = int.Parse(id_ver[0]);

                                    int ver = int.Parse(id_ver[1]);
                                    if (mDownloadedFiles.ContainsKey(id) && mDownloadedFiles[id] <= ver)
                                    {
                                        mDownloadedFiles.Remove(id);//clear downloaded files
                                    }
                                    LJUpdateRes res = mServerResList.FindRes(id);
                                    if (res != null && !mResToDownload.Contains(res))
                                    {
                                        mResToDownload.Add(res);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    LJCatchCrash.OnPostException("Error on AddFailedFile ", e.ToString(), LogType.Exception);
                }
            }
        }
        #endregion

        /// <summary>
        /// Called by the writing thread when it ends, after every file has been written, so the
        /// next start does not restore stale progress.
        /// </summary>
        private void DeleteContinueFile()
        {

            try
            {
                lock (mDataLocker)
                {
                    string path = mPersistantPath + mContinusFileName;
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }


            }
            catch (Exception e)
            {
                LJCatchCrash.OnPostException("Error on Delete Continues File ", e.ToString(), LogType.Exception);
            }
        }

        /// <summary>
        /// Nothing is written when no file has been saved yet, which leaves any existing record in
        /// place. The lock keeps the writing thread and the main thread from writing the record at
        /// the same time.
        /// </summary>
        private void SaveContinueFile()
        {

            try
            {
                lock (mDataLocker)
                {
                    if (mDownloadedFiles.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (KeyValuePair<int, int> kp in mDownloadedFiles)
                        {
                            sb.Append(kp.Key.ToString() + '\t' + kp.Value.ToString());
                            sb.Append("\r\n");
                        }
                        sb.Remove(sb.Length - 2, 2);
                        string path = mPersistantPath + mContinusFileName;
                        File.WriteAllText(path, sb.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                LJCatchCrash.OnPostException("Error on Save Continues File  ", e.ToString(), LogType.Exception);
            }
        }
        //Group needed res into priority group, and sort by priority
        private void RegroupDownloadList()
        {
            // All four buckets are recreated on every call, so a resource's loadpoint must be 1 to
            // 4; other values have no bucket and the indexer throws.
            mPriorityDownloadList[1] = new List<LJUpdateRes>();
            mPriorityDownloadList[2] = new List<LJUpdateRes>();
            mPriorityDownloadList[3] = new List<LJUpdateRes>();
            mPriorityDownloadList[4] = new List<LJUpdateRes>();

            lock (mDataLocker)
            {
                foreach (LJUpdateRes res in mResToDownload)
                {
                    if (!mDownloadedFiles.ContainsKey(res.index))
                    {
                        mPriorityDownloadList[res.loadpoint].Add(res);
                    }
                }
            }
            // Each bucket is ordered by descending priority, so for priorities 2, 9 and 5 the file
            // with 9 is downloaded first.
            mPriorityDownloadList[1].Sort(UpdateResPriCompare);
            mPriorityDownloadList[2].Sort(UpdateResPriCompare);
            mPriorityDownloadList[3].Sort(UpdateResPriCompare);
            mPriorityDownloadList[4].Sort(UpdateResPriCompare);
        }

        /// <summary>
        /// Reversed comparison: a lower priority sorts after a higher one. List.Sort does not keep
        /// the order of equal priorities.
        /// </summary>
        private int UpdateResPriCompare(LJUpdateRes l, LJUpdateRes r)
        {
            if (l.priority < r.priority) return 1;
            if (l.priority == r.priority) return 0;
            return -1;
        }

        /// <summary>
        /// Starts the download phase. It sets the Updating state, starts the writing thread and
        /// clears leftover write jobs before raising mDoNextDownload. Then it either shows the
        /// forced panel for bucket 1 or lets startup go on.
        /// </summary>
        private void BeginDownload()
        {
            mBeginDownloadTime = DateTime.Now;
            mCurTime = Time.time;
            UpdateState = UpdateResState.enum_UpdateRes_Updating;
            RunThread();

            // Clearing after the thread has started is harmless here, because nothing has been
            // enqueued yet in this phase.
            lock (mWritingList)
            {
                mWritingList.Clear();
            }

            mDoNextDownload = true;

            if (!IsPriorityDone(1))
            {
                mForceUpdateTotal = mPriorityDownloadList[1].Count;
                mDoUpdateForcingProgress = true;

                ShowUpdatePanelWithPriority(1);
            }
            else
            {
                CloseForceUpdatingPanel();
            }

            // Failed entries are already back in mResToDownload, so the record is removed; new
            // failures write it again.
            DeleteFailedFile();
        }


        /// <summary>
        /// Downloads one resource per run. It picks the head of the lowest non-empty bucket, waits
        /// for the request, and either queues the bytes for the writing thread, retries, or records
        /// the failure. With all buckets empty it finishes the whole update instead.
        /// </summary>
        private IEnumerator Download()
        {
            // Cleared first, so Update does not start another download while this one is running.
            lock (mDataLocker)
            {
                mDoNextDownload = false;
            }

            string res_path = string.Empty;
            LJUpdateRes r = null;

            if (mPriorityDownloadList[1].Count > 0)
            {
                res_path = mPriorityDownloadList[1][0].path;
                r = mPriorityDownloadList[1][0];
            }
            else if (mPriorityDownloadList[2].Count > 0)
            {
                res_path = mPriorityDownloadList[2][0].path;
                r = mPriorityDownloadList[2][0];
            }
            else if (mPriorityDownloadList[3].Count > 0)
            {
                res_path = mPriorityDownloadList[3][0].path;
                r = mPriorityDownloadList[3][0];
            }
            else if (mPriorityDownloadList[4].Count > 0)
            {
                res_path = mPriorityDownloadList[4][0].path;
                r = mPriorityDownloadList[4][0];
            }
            else
            {
                // Finish path: the server list becomes the persisted list and the version file is
                // written. Setting mFinishWriting stops the writing thread, which then deletes the
                // continue record. The completion statistics follow, and the reserved total is
                // dropped.
                UpdateState = UpdateResState.enum_UpdateRes_Done;
                res_path = null;
                r = null;
                mServerResList.SaveFile(mPersistantPath + "/" + mUpdateResFile);
                SaveVersionFile();
                mFinishWriting = true;
                _S3Time = true;
                Stat3Upload();
                if (IsOldPlayer)
                {
                    Stat4Upload();
                }
                RemoveReserve();
            }

            if (!string.IsNullOrEmpty(res_path))
            {
                // The query string carries the resource version, so the URL changes only when that
                // file's version changes.
                WWW w = new WWW(mHttpPath + res_path + mExt + RandomPostCDNString(r.ver));

                // While the request runs, the in-flight byte estimate is size times progress,
                // unless size is -1 (unknown).
                while (!w.isDone && string.IsNullOrEmpty(w.error))
                {
                    if (r.size != -1)
                    {
                        mCurDownloadingSize = (long)(r.size * w.progress);
                    }
                    yield return null;
                }

                // Removed before the outcome is known; every path that needs the file again adds
                // it back at the end of its bucket.
                mPriorityDownloadList[r.loadpoint].Remove(r);

                if (!string.IsNullOrEmpty(w.error))
                {
                    // Requeued while retried is 3 or less. If retried starts at 0, a file is
                    // attempted up to five times before it is abandoned.
                    if (r.retried <= 3)
                    {
                        mPriorityDownloadList[r.loadpoint].Add(r);
                        r.retried++;
                        lock (mDataLocker)
                        {
                            mDoNextDownload = true;
                        }
                    }
                    else
                    {
                        mFailedFiles[r.index] = r.ver;
                        if (mResDownloadedCb.ContainsKey(r.index))
                        {
                            mResDownloadedCb[r.index](r.index, false);
                        }
                        SaveFailedFile();

                        // A forced file that is missing leaves mDoNextDownload down, so no further
                        // downloads start; other files let the chain move on.
                        if (r.force_update == 1)
                            mFatalFileMiss = true;
                        else
                        {
                            lock (mDataLocker)
                            {
                                mDoNextDownload = true;
                            }
                        }
                    }
                }
                else
                {
                    mCurDownloadingSize = 0;
                    mCurAccDownload += w.bytesDownloaded;
                    // Free space is checked after each successful download. When it is too low,
                    // the file is put back and mDoNextDownload stays down until ContinueDownload
                    // raises it.
                    CheckDiskSpace();

                    if (!InterputByDiskSpace)
                    {
                        lock (mWritingList)
                        {
                            // The WWW goes along with the bytes so it stays alive until the
                            // writing thread has used them; Update disposes it afterwards.
                            object[] os = new object[] { w.bytes, res_path, r, w };
                            mWritingList.Enqueue(os);
                        }

                        // Only responses finishing within the first 60 seconds count toward the
                        // speed sent by Stat1Upload.
                        if ((DateTime.Now - mBeginDownloadTime).TotalSeconds < 60)
                        {
                            mDownloadSize += w.size;
                        }
                    }
                    else
                    {
                        mPriorityDownloadList[r.loadpoint].Add(r);
                    }
                }
            }
            yield return null;
        }

        /// <summary>
        /// Asks a static Java method for free storage. At or below 20971520 bytes (20 MiB) the
        /// download is paused. If the call throws, the previous value of InterputByDiskSpace is
        /// kept.
        /// </summary>
        public void CheckDiskSpace()
        {
            try
            {
                long availavle = long.MaxValue;

                if (jc == null)
                {
                    jc = new AndroidJavaClass("com.cymevel.mercenary2.GameActivity");
                }
                availavle = jc.CallStatic<long>("GetAvailableSizeOnSys", new object[0]);

                if (availavle <= 20971520L)
                {
                    InterputByDiskSpace = true;
                }
                else
                {
                    InterputByDiskSpace = false;
                }
            }
            catch (Exception e)
            {
                LJCatchCrash.OnPostException("Error on query available space: ", e.ToString(), LogType.Exception);
            }
        }
        
        /// <summary>
        /// Restarts the download chain after a disk-space pause, as OnForceUpdatingOKPressed does
        /// once space is back.
        /// </summary>
        public void ContinueDownload()
        {
            mDoNextDownload = true;
        }

        /// <summary>
        /// Expects the LZMA stream layout read below and writes the result to file_path, replacing
        /// any existing file. Returns false after reporting any exception, which the writing thread
        /// treats as a failed file.
        /// </summary>
        private bool DecompressFile(byte[] infile, string file_path)
        {
            try
            {
                SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();

                using (MemoryStream inStram = new MemoryStream(infile))
                {
                    using (FileStream outStream = new FileStream(file_path, FileMode.Create))
                    {
                        // The first 5 bytes are the decoder properties and the next 8 are the
                        // uncompressed length read as an Int64. Everything after them is
                        // compressed data.
                        byte[] header = new byte[5];
                        inStram.Read(header, 0, 5);

                        byte[] fileLengthStr = new byte[8];
                        inStram.Read(fileLengthStr, 0, 8);
                        long fileLength = BitConverter.ToInt64(fileLengthStr, 0);
                        decoder.SetDecoderProperties(header);
                        decoder.Code(inStram, outStream, inStram.Length, fileLength, null);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LJCatchCrash.OnPostException("Error on decode Downloaded File: ", e.ToString(), LogType.Exception);
                return false;
            }
        }

        /// <summary>
        /// Writes the version as plain text, which CheckLocalVersion reads through the text branch
        /// on the next start.
        /// </summary>
        private void SaveVersionFile()
        {
            try
            {
                File.WriteAllText(mPersistantPath + "/" + mVersionFile, mVersionData.ToString());
            }
            catch (Exception e)
            {
                LJCatchCrash.OnPostException("Error on save version file: ", e.ToString(), LogType.Exception);
            }
        }

        /// <summary>
        /// Main-thread pump, called every frame. It starts downloads, drives the forced-update
        /// progress and samples the speed. It also runs periodic GC, sends the first statistic, and
        /// completes the work the writing thread has handed back.
        /// </summary>
        public void Update()
        {
            if (mDoNextDownload)
            {
                LJCoroutiner.StartCoroutine(Download());
            }

            if (mDoUpdateForcingProgress)
            {
                // Progress counts files taken out of bucket 1: with a total of 10 and 3 left it
                // shows 7/10.
                int cur = mForceUpdateTotal - mPriorityDownloadList[1].Count;
                UpdateForceUpdatingProgress(cur, mForceUpdateTotal);
            }

            // A finished Thread cannot be started again, so the reference is dropped and RunThread
            // creates a new one next time.
            if (mThreadOver && mWritingThread != null)
            {
                mWritingThread = null;
            }

            if (UpdateState >= UpdateResState.enum_UpdateRes_Updating && UpdateState < UpdateResState.enum_UpdateRes_Done)
            {
                //calculate the current speed
                if (Time.time - mCurTime > 1.0f)//calculate once a second
                {
                    mCurTime = Time.time;
                    AddDownloadSize(mCurAccDownload + mCurDownloadingSize - mLastSecondDownload);
                    mLastSecondDownload = mCurAccDownload + mCurDownloadingSize;
                }

                // While updating, a full garbage collection runs at most every 25 seconds.
                if (Time.time - _GCTime >= 25f)
                {
                    GC.Collect();
                    _GCTime = Time.time;
                }
            }

            if (!_Stat1Sent)
            {
                // Measured from the constructor or from BeginDownload, so the report also goes out
                // 60 seconds after construction if no download ever started.
                if ((DateTime.Now - mBeginDownloadTime).TotalSeconds > 60)//when 60s elapsed , send the report
                {
                    Stat1Upload();
                }
            }
            // WWW objects are disposed here on the main thread rather than in the writing thread
            // that finished with them.
            lock (dispose_wwws)
            {
                if (dispose_wwws.Count > 0)
                {
                    for (int i = 0; i < dispose_wwws.Count; i++)
                    {
                        if (dispose_wwws[i] != null)
                        {
                            dispose_wwws[i].Dispose();
                            dispose_wwws[i] = null;
                        }
                    }
                    dispose_wwws.Clear();
                }
            }

            // Callbacks for written files run here, on the main thread, with true.
            lock (_FinishedResID)
            {
                if (_FinishedResID.Count > 0)
                {
                    foreach (int i in _FinishedResID)
                    {
                        if (mResDownloadedCb.ContainsKey(i))
                        {
                            mResDownloadedCb[i](i, true);
                        }
                    }
                    _FinishedResID.Clear();
                }
            }
        }

        /// <summary>
        /// Creates the writing thread if needed and starts it when not running; the flags are
        /// cleared before Start so the loop does not exit at once.
        /// </summary>
        private void RunThread()
        {
            if (mWritingThread == null)
            {
                mWritingThread = new Thread(WritingThreadUpdate);
            }
            if (!mWritingThread.IsAlive)
            {
                mFinishWriting = false;
                mThreadOver = false;
                mWritingThread.Start();
            }
        }

        /// <summary>
        /// Builds the query string, for example "?v=42" for 42.
        /// </summary>
        private string RandomPostCDNString(int version)
        {
            return "?v=" + version;
        }

        /// <summary>
        /// Normalizes both paths and compares ordinally against the root plus a separator. With
        /// root "/data/app", "/data/app/x.bundle" passes and "/data/app2/x" does not. An empty
        /// persistent path falls back to "/".
        /// </summary>
        private bool IsUnderPersistentPath(string file_path)
        {
            string baseDir = string.IsNullOrEmpty(mPersistantPath) ? "/" : mPersistantPath;
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file_path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Background consumer of mWritingList. Each item is decompressed under the persistent
        /// path, recorded as written, saved to the continue record, and followed by a raised
        /// mDoNextDownload. The loop polls without waiting and runs until Download sets
        /// mFinishWriting.
        /// </summary>
        private void WritingThreadUpdate()
        {
            while (!mFinishWriting)
            {

                // No write happens during a disk-space pause; queued items stay until the pause
                // ends.
                if (InterputByDiskSpace)
                {
                    continue;//another thread to set InterputByDiskSpace
                }

                string res_path = null;
                byte[] raw = null;
                LJUpdateRes info = null;
                WWW www = null;

                // The dequeue is locked because Download enqueues from the main thread.
                lock (mWritingList)
                {
                    if (mWritingList.Count == 0)
                    {
                        continue;
                    }

                    object[] os = mWritingList.Dequeue();
                    raw = os[0] as byte[];
                    res_path = os[1] as string;
                    info = os[2] as LJUpdateRes;
                    www = os[3] as WWW;
                }
                try
                {
                    string file_path = mPersistantPath + "/" + res_path;
                    // A listed path that resolves outside the persistent folder is rejected, and
                    // the catch below moves on to the next download.
                    if (!IsUnderPersistentPath(file_path))
                    {
                        throw new InvalidOperationException("Resource path outside of data folder: " + res_path);
                    }
                    // Paths are always built with '/', so the text before the last '/' is the
                    // folder to create.
                    string file_dir = file_path.Substring(0, file_path.LastIndexOf('/'));
                    if (!Directory.Exists(file_dir))
                    {
                        Directory.CreateDirectory(file_dir);
                    }

                    // A decode failure is recorded as a failed file, then thrown so the catch
                    // raises mDoNextDownload and the chain continues.
                    bool decodeOk = DecompressFile(raw, file_path);
                    if (!decodeOk)
                    {
                        lock (mDataLocker)
                        {
                            mFailedFiles[info.index] = info.ver;
                            SaveFailedFile();
                        }
                        throw new InvalidOperationException("Could not decode resource file: " + res_path);
                    }
                    lock (mDataLocker)
                    {
                        mDownloadedFiles[info.index] = info.ver;
                    }
                    lock (_FinishedResID)
                    {
                        _FinishedResID.Add(info.index);
                    }

                    // The record is saved after every file, so a crash loses at most the file
                    // being written.
                    SaveContinueFile();

                    lock (mDataLocker)
                    {
                        mDoNextDownload = true;
                    }

                    // The WWW is handed to Update for disposal only after its bytes have been
                    // written.
                    lock (dispose_wwws)
                    {
                        dispose_wwws.Add(www);
                    }
                }
                catch (Exception e)
                {
                    LJCatchCrash.OnPostException("Error on save res file ", e.ToString(), LogType.Exception);
                    lock (mDataLocker)
                    {
                        mDoNextDownload = true;
                    }
                }

            }
            // Reached once all buckets are empty; the continue record is no longer needed, and
            // mThreadOver lets Update drop the thread reference.
            DeleteContinueFile();
            mThreadOver = true;
        }

        /// <summary>
        /// Before the update is Done, a packet counts as present when the server list marks it
        /// primary or it has been written. Once the state is Done every packet counts as present.
        /// </summary>
        public bool IsPacketDownloaded(int packet_id)
        {
            if (UpdateState < UpdateResState.enum_UpdateRes_Done)
            {
                if (mServerResList.IsPacketPrimary(packet_id))
                {
                    return true;
                }
                return mDownloadedFiles.ContainsKey(packet_id);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Keeps one callback per packet; registering again replaces the previous one.
        /// </summary>
        public void RegDownloadedEvent(int packet_id, OnResDownloaded cb)
        {
            mResDownloadedCb[packet_id] = cb;
        }

        /// <summary>
        /// Removes the callback only if it is the one registered, so a later registration is not
        /// dropped by an older owner.
        /// </summary>
        public void UnRegDownloadedEvent(int packet_id, OnResDownloaded cb)
        {
            if (mResDownloadedCb.ContainsKey(packet_id) && mResDownloadedCb[packet_id] == cb)
            {
                mResDownloadedCb.Remove(packet_id);
            }
        }

        /// <summary>
        /// Moves a pending resource to the front of its own bucket. It does not change buckets, so
        /// lower-numbered buckets are still fetched first. An index that is not pending is ignored.
        /// </summary>
        public void PriDownloadRes(int id)
        {
            int oldpri = -1;
            LJUpdateRes info = null;

            foreach (KeyValuePair<int, List<LJUpdateRes>> kp in mPriorityDownloadList)
            {
                foreach (LJUpdateRes res in kp.Value)
                {
                    if (res.index == id)
                    {
                        oldpri = kp.Key;
                        info = res;
                        break;
                    }
                }

                if (oldpri != -1 && info != null)
                {
                    break;
                }
            }

            if (oldpri != -1 && info != null)
            {
                mPriorityDownloadList[oldpri].Remove(info);
                mPriorityDownloadList[oldpri].Insert(0, info);
            }
        }

        #endregion

        #region Statistics

        /// <summary>
        /// True while the state number does not appear anywhere in UpdateStat.
        /// </summary>
        private bool CanStatUpload(int stat)
        {
            return !UpdateStat.Contains(stat.ToString());
        }

        private void SetStatUpload(int stat)
        {
            _UpdateStat = _UpdateStat + "," + stat;
        }

        /// <summary>
        /// Sends the state-1 report with the average speed over the first minute: 6000000 bytes
        /// counted gives 100000 bytes per second. While UpdateStat is empty it only sets a hold
        /// flag, so CheckUploadHold resends it later.
        /// </summary>
        private void Stat1Upload()
        {
            _Stat1Sent = true;
            if (string.IsNullOrEmpty(UpdateStat))
            {
                _HoldUntilLoginS1 = true;
                return;
            }

            if (CanStatUpload(1))
            {
                LJNetReqResDownloadStat req = new LJNetReqResDownloadStat();
                req.State = 1;
                req.Version = LJGlobal.Version;
                req.NetSpeed = mDownloadSize / 60f;
                NetMgr.SendRequest(req);
                SetStatUpload(1);
            }
        }

        /// <summary>
        /// Reports how many files are still pending in all buckets, at most once, deferring like
        /// Stat1Upload while UpdateStat is empty.
        /// </summary>
        private void Stat2Upload()
        {
            if (string.IsNullOrEmpty(UpdateStat))
            {
                _HoldUntilLoginS2 = true;
                return;
            }

            if (CanStatUpload(2))
            {
                LJNetReqResDownloadStat req = new LJNetReqResDownloadStat();
                req.State = 2;
                req.Version = LJGlobal.Version;
                req.PreUpdateFileNum = GetRealNeedUpdateNum(4);
                NetMgr.SendRequest(req);
                SetStatUpload(2);
            }
        }

        /// <summary>
        /// Reports completion with the count of failed files, at most once, and clears _S3Time
        /// after sending.
        /// </summary>
        private void Stat3Upload()
        {
            if (string.IsNullOrEmpty(UpdateStat))
            {
                _HoldUntilLoginS3 = true;
                return;
            }

            if (CanStatUpload(3))
            {
                LJNetReqResDownloadStat req = new LJNetReqResDownloadStat();
                req.State = 3;
                req.Version = LJGlobal.Version;
                req.UpdateAfterTime = _S3Time;
                req.ErrorFileNum = mFailedFiles.Count;
                NetMgr.SendRequest(req);
                SetStatUpload(3);
                _S3Time = false;
            }
        }

        /// <summary>
        /// Unlike the other reports this has no once-only check and no hold; it sends on every
        /// call. The error count is left unset when nothing failed, and both timing flags are
        /// cleared afterwards.
        /// </summary>
        private void Stat4Upload()
        {
            LJNetReqResDownloadStat req = new LJNetReqResDownloadStat();
            req.State = 4;
            req.Version = LJGlobal.Version;
            req.PreUpdateFileNum = mResLeft;
            req.PreUpdateTime = _S4BeginTime;
            req.UpdateAfterTime = _S3Time;
            if (mFailedFiles.Count > 0)
            {
                req.ErrorFileNum = mFailedFiles.Count;
            }
            NetMgr.SendRequest(req);
            _S3Time = false;
            _S4BeginTime = false;
        }

        /// <summary>
        /// The hold flags stay set after a send; the once-only check in each report stops repeats
        /// on later UpdateStat assignments.
        /// </summary>
        private void CheckUploadHold()
        {
            if (_HoldUntilLoginS1)
            {
                Stat1Upload();
            }
            if (_HoldUntilLoginS2)
            {
                Stat2Upload();
            }
            if (_HoldUntilLoginS3)
            {
                Stat3Upload();
            }
        }

        /// <summary>
        /// Keeps a sliding window of the five newest one-second samples for DownloadSpeed.
        /// </summary>
        private void AddDownloadSize(long size)
        {
            mDownloadedSizes.Enqueue(size);
            if (mDownloadedSizes.Count > 5)
            {
                mDownloadedSizes.Dequeue();
            }
        }

        #endregion
    }
}
