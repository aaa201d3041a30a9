using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The start: plays the Unity player's part. Starts the stand-in server unless PROGRAM_SERVER
    /// already points at one, points the app's hosts at it, loads the splash scene and runs the
    /// frame loop until the app quits, the --until scene loads, or the frame limit is reached.
    /// </summary>
    public static class Start
    {
        public static int Main(string[] args)
        {
            int frames = 3000;
            string data = Path.Combine(Directory.GetCurrentDirectory(), ".data"), scene = "SplashScene", until = null, login = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--frames": frames = int.Parse(args[i + 1]); break;
                    case "--data": data = args[i + 1]; break;
                    case "--scene": scene = args[i + 1]; break;
                    case "--until": until = args[i + 1]; break;
                    case "--login": login = args[i + 1]; break;
                    default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
                }
            }

            Server.AppServer server = null;
            string url = Environment.GetEnvironmentVariable("PROGRAM_SERVER");
            if (string.IsNullOrEmpty(url))
            {
                server = new Server.AppServer();
                url = server.Start();
                Console.WriteLine($"[host] stand-in server on {url}");
            }
            try
            {
                if (login != null && !SaveLogin(server, login, data)) return 2;
                Run(data, url, scene, until, frames);
            }
            finally
            {
                server?.Stop();
            }
            return 0;
        }

        /// <summary>
        /// --login NAME:PASSWORD: a login saved as the app saves one after signing in (user id, profile
        /// id and a token that the stand-in server issues once the password matches), so the splash
        /// finds it and validates it.
        /// </summary>
        static bool SaveLogin(Server.AppServer server, string login, string dataFolder)
        {
            var parts = login.Split(new[] { ':' }, 2);
            string name = parts[0];
            var user = server?.State.UserByName(name);
            if (user == null || parts.Length < 2 || parts[1] != user.Password)
            {
                Console.Error.WriteLine(server == null ? "--login needs the host's own server (PROGRAM_SERVER unset)" : $"wrong user name or password for {name}");
                return false;
            }
            SaveLogin(server.State, user, dataFolder);
            Console.WriteLine($"[host] saved login of {name}");
            return true;
        }

        /// <summary>Saves user's login in the data folder as the app does after signing in, with a token the server issues.</summary>
        public static void SaveLogin(Server.ServerState state, Server.ServerUser user, string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            Engine.Reset(dataFolder);
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, user.Id);
            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, user.ProfileId);
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, state.IssueToken(user));
            PlayerPrefs.Save();
        }

        /// <summary>Loads the first scene and runs the loop; true if the --until scene loaded.</summary>
        public static bool Run(string dataFolder, string serverUrl, string firstScene, string untilScene, int frames)
        {
            Directory.CreateDirectory(dataFolder);
            Engine.Reset(dataFolder);
            Microphone.Present = true; // a PC with a microphone (it records silence)
            UnityWebRequest.ServerOverride = serverUrl;
            Engine.SceneBuilder = SceneBuilder.Build;
            Engine.PrefabBuilder = SceneBuilder.BuildPrefab;
            AssetBundle.AssetBuilder = SceneBuilder.BuildAsset;
            bool reached = false;
            SceneManager.sceneLoaded += (s, mode) => reached |= s.name == untilScene;
            SceneManager.LoadScene(firstScene);
            int frame = 0;
            for (; frame < frames && !reached && !Engine.QuitRequested; frame++)
            {
                Engine.Step();
                Thread.Sleep(1);
            }
            // What the player sees at the end: the scene, and the dialog if one is open (its button's label).
            var popup = UnityEngine.Object.FindObjectOfType<PopupManager>();
            string dialog = popup && popup.background && popup.background.activeSelf ? $"; dialog open: \"{popup.okLabel?.text}\"" : "";
            Console.WriteLine($"[host] ended in {SceneManager.GetActiveScene().name} after {frame} frames{dialog}");
            return reached;
        }
    }
}
