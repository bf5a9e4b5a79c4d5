// The tests' own helpers: the content API stand-in on a free port of 127.0.0.1, started and stopped by
// the test run (with http_proxy pointing at it, it is also the network, so a stopped server is an
// offline machine), a temporary data folder and user profile for each test, and the Player's scene
// and typed commands, whose frames wait for the requests in flight instead of real time.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HubTest : IDisposable
{
    #region Variables
    protected static readonly string ServerUrl;
    private static WebApplication server;
    protected readonly string Folder = Directory.CreateTempSubdirectory("hub-test").FullName;
    #endregion

    #region Methods
    static HubTest()
    {
        ServerUrl = FreeUrl();
        Environment.SetEnvironmentVariable("CONTENT_API_URL", ServerUrl);
        Environment.SetEnvironmentVariable("http_proxy", ServerUrl);
        Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
        Commands.RealTime = false;
    }

    /// <summary>
    /// Each test has its own data folder and user profile.
    /// </summary>
    protected HubTest()
    {
        Directory.CreateDirectory(Path.Combine(Folder, "home"));
        Environment.SetEnvironmentVariable("PLAYER_DATA", Folder);
        Environment.SetEnvironmentVariable("HOME", Path.Combine(Folder, "home"));
    }

    public void Dispose()
    {
        GoOffline();
        Directory.Delete(Folder, true);
    }

    /// <summary>
    /// An address on 127.0.0.1 with a port that nothing listens on.
    /// </summary>
    protected static string FreeUrl()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return url;
    }

    protected static void GoOnline(params string[] settings)
    {
        GoOffline();
        server = ContentApiServer.Create(new[] { "--urls", ServerUrl }.Concat(settings).ToArray());
        server.StartAsync().Wait();
    }

    protected static void GoOffline()
    {
        if (server != null)
        {
            server.StopAsync().Wait();
            server.DisposeAsync().AsTask().Wait();
            server = null;
        }
    }

    /// <summary>
    /// Starts the player with a scene, as stubs/start.sh does: a new process, whose scripts' statics
    /// are as they start.
    /// </summary>
    protected static void Start(string scene = "hub")
    {
        ApiUrl.token = null;
        PlayerPrefsKeys.isLoggedIn = false;
        Scenes.Load(scene);
    }

    /// <summary>
    /// Types the Player's commands; a command that finds nothing to act on fails the test.
    /// </summary>
    protected static string Run(params string[] commands)
    {
        string output = "";
        foreach (string command in commands)
        {
            string result = Commands.Execute(command);
            Assert.False(result.StartsWith("?"), command + ": " + result);
            output += result;
        }
        return output;
    }

    protected static string Show()
    {
        return Commands.Show();
    }

    /// <summary>
    /// Starts the hub online, waits out the splash and logs in through the form.
    /// </summary>
    protected static void StartAndLogIn(string email, string password, params string[] serverSettings)
    {
        GoOnline(serverSettings);
        Start();
        Run("wait 7", "click Login", "type EMail " + email, "type Password " + password, "click LoginButton", "wait 1");
    }

    protected static string Saved(string fileName)
    {
        return Path.Combine(Application.streamingAssetsPath, fileName);
    }

    /// <summary>
    /// Where CreateCommunication puts HubData.txt: the user profile + "\HubData.txt".
    /// </summary>
    protected string HubData
    {
        get { return Path.Combine(Folder, "home") + "\\HubData.txt"; }
    }
    #endregion
}
