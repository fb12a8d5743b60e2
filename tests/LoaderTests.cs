/*
 * Exercises the AdloadPlistJsonData loader built by Scenes.BuildLoader, which takes a config URL
 * or null. Each test raises Time.timeScale so the loader's waits pass in fewer steps, then runs
 * until a UI-tagged object exists or scene 1 is active. It then checks the AdConstants values
 * applied, the AdsLoadStatus analytics line and the objects made for ads. Serve starts a one-shot
 * local HTTP server that either answers with a JSON body or stays silent until released. Binding a
 * port and freeing it at once gives an endpoint that refuses connections. Together these cover the
 * served, bundled, refused and timed-out paths.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoaderTests : World
{
    [Fact]
    public void BundledConfigFillsAdConstantsAndTheLoaderMakesTheAdControllerThenLoadsScene1()
    {
        Time.timeScale = 20;
        // With a null URL the bundled config is used. The loading canvas is active at first and
        // hidden once the UI object exists.
        AdloadPlistJsonData loader = Scenes.BuildLoader(null);
        Assert.True(loader.loadingCanvas.activeSelf);
        RunUntil(() => GameObject.FindGameObjectWithTag("UI"));

        Assert.Equal("admob-app-placeholder", AdConstants.admobAppID);
        Assert.Equal("admob-rewarded-placeholder", AdConstants.admobRewarded);
        Assert.Equal("unity-game-placeholder", AdConstants.unityAppID);
        Assert.Equal("com.example.fightinggame", AdConstants.packageName);
        Assert.Equal("https://example.com/developer", AdConstants.developerAccountLink);
        Assert.Equal("6+5+1+2+3+21", AdConstants.onGameoverValues);
        Assert.Equal(1, AdConstants.gameovercount);
        Assert.Equal(1, AdConstants.moreGamesPreferenceItem);
        Assert.False(loader.loadingCanvas.activeSelf);
        // One more frame makes build index 1 active. The next frame yields a UI-tagged object
        // carrying AdController and an AdmobAdListener whose rewardBasedVideo is set, and both ad
        // SDKs log initialization with the bundled IDs.
        Engine.Step();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Engine.Step();
        GameObject controller = GameObject.FindGameObjectWithTag("UI");
        Assert.NotNull(controller.GetComponent<AdController>());
        Assert.NotNull(controller.GetComponent<AdmobAdListener>().rewardBasedVideo);
        string printed = Take();
        Assert.Contains("Analytics: AdsLoadStatus status=LOCAL", printed);
        Assert.Contains("UnityAds: initialized unity-game-placeholder", printed);
        Assert.Contains("AdMob: initialized admob-app-placeholder", printed);
    }

    [Fact]
    public void ServedConfigIsUsedAfterTheShorterWaitAndItsValuesFollowTheLoadingRules()
    {
        Time.timeScale = 1;
        // The served values test the parsing rules. Non-numeric "abc" and negative "-2" come out
        // as 0, "0" stays 0 and "4" is kept. The unserved onplayingcount reads 1, and onMoreGames
        // "21" gives preference item 2. The Unity IDs read "video" and "rewardedVideo", not the
        // served "skip" and "reward".
        string config = "{\"admobAppID\":\"served-app\",\"mainmenucount\":\"abc\",\"gameovercount\":\"0\",\"pausemenucount\":\"-2\","
            + "\"onbecomeactivecount\":\"4\",\"onMoreGames\":\"21\",\"unity_skippable_video\":\"skip\",\"unity_rewarded_video\":\"reward\"}";
        AdConstants.admobAppID = string.Empty;
        Scenes.BuildLoader(Serve(config, null));
        RunUntil(() => AdConstants.admobAppID != string.Empty);
        // The time from applying the config to the UI object appearing must fall between 2 and 3
        // seconds.
        float applied = Time.time;
        RunUntil(() => GameObject.FindGameObjectWithTag("UI"));

        Assert.InRange(Time.time - applied, 2, 3);
        Assert.Contains("Analytics: AdsLoadStatus status=ONLINE", Take());
        Assert.Equal("served-app", AdConstants.admobAppID);
        Assert.Equal(0, AdConstants.mainmenucount);
        Assert.Equal(0, AdConstants.gameovercount);
        Assert.Equal(0, AdConstants.pausemenucount);
        Assert.Equal(4, AdConstants.onbecomeactivecount);
        Assert.Equal(1, AdConstants.onplayingcount);
        Assert.Equal(2, AdConstants.moreGamesPreferenceItem);
        Assert.Equal("video", AdConstants.unityVideoID);
        Assert.Equal("rewardedVideo", AdConstants.unityRewardedVideoID);
        Assert.Equal("1+2+3+21", AdConstants.onMainMenuValues);
        Assert.Equal(10, AdConstants.timeToDelayAds);
    }

    [Fact]
    public void ClosedPortFallsBackToTheBundledConfig()
    {
        Time.timeScale = 4;
        // Port 0 picks a free port. Stopping the listener at once leaves nothing on that port, so
        // the request fails, the loader falls back to the bundled config and isInternetConnected
        // stays false.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        AdConstants.admobAppID = string.Empty;
        Scenes.BuildLoader("http://127.0.0.1:" + port + "/ads.json");
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1);

        Assert.Contains("Analytics: AdsLoadStatus status=LOCAL", Take());
        Assert.Equal("admob-app-placeholder", AdConstants.admobAppID);
        Assert.False(AdloadPlistJsonData.isInternetConnected);
    }

    [Fact]
    public void ServerThatDoesNotAnswerIn5SecondsFallsBackOnceOnly()
    {
        Time.timeScale = 2;
        SemaphoreSlim close = new SemaphoreSlim(0);
        AdConstants.admobAppID = string.Empty;
        float start = Time.time;
        // The silent server keeps the request open, so only the loader's own timeout ends it. At
        // least 5 seconds pass before the bundled values appear.
        Scenes.BuildLoader(Serve(null, close));
        RunUntil(() => AdConstants.admobAppID != string.Empty);
        Assert.True(Time.time - start >= 5);

        // The connection fails after the fallback: the config must not be applied again.
        AdConstants.admobAppID = "kept";
        // Releasing close ends the connection, so the request fails after the fallback. 0.8 s
        // later "kept" is unchanged, and the log holds one AdsLoadStatus line, which is two pieces
        // after the split.
        close.Release();
        Run(0.8f);
        Assert.Equal("kept", AdConstants.admobAppID);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1);
        Run(1);
        string printed = Take();
        Assert.Contains("AdsLoadStatus status=LOCAL", printed);
        Assert.Equal(2, printed.Split("AdsLoadStatus").Length);
    }

    /// <summary>
    /// Serves body once on 127.0.0.1; with no body, answers nothing and closes the connection when released.
    /// </summary>
    static string Serve(string body, SemaphoreSlim close)
    {
        // Port 0 picks a free port. The listener accepts a single client on a background task and
        // stops after handling it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                // Reads at least one byte of the request before replying; the request itself is
                // not parsed.
                stream.ReadAtLeast(new byte[8192], 1, false);
                if (body == null)
                {
                    // Waits up to 30 seconds for the release, then closes the client without
                    // sending any response.
                    close.Wait(30000);
                }
                else
                {
                    byte[] content = Encoding.UTF8.GetBytes(body);
                    // Content-Length must be the UTF-8 byte count, not the string length.
                    // Connection: close tells the client that the body ends when the socket
                    // closes.
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(content, 0, content.Length);
                }
            }
            listener.Stop();
        });
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/ads.json";
    }
}
