using System;
using System.Net;
using System.Net.Sockets;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// The start as the host runs it: the splash scene built by the host's scene builder, on the
    /// engine's loop, against the stand-in server.
    /// </summary>
    public class StartTests : IDisposable
    {
        readonly World w = new World();

        /// <summary>Runs the splash until the scene loads, then a few frames of that scene's Start; nothing may throw.</summary>
        void Route(string scene)
        {
            w.Start(scene);
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void Splash_WithNoSavedLogin_OpensTheFirstScene()
        {
            Route("Class_FirstScene");
        }

        [Theory]
        [InlineData(true, "HomeIxtaNix")]
        [InlineData(false, "Class_FirstScene")]
        public void Splash_WithASavedLogin_OpensHomeOnlyIfTheServerValidatesTheToken(bool valid, string scene)
        {
            var user = World.Server.State.CreateUser();
            var token = World.Server.State.IssueToken(user);
            if (!valid) World.Server.State.ExpireToken(token);
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, user.Id);
            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, user.ProfileId);
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, token);
            PlayerPrefs.Save();

            Route(scene);
        }

        [Fact]
        public void Splash_WithTheServerDown_ShowsTheRetryDialog()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string closed = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();

            Assert.False(Host.Start.Run(w.DataFolder, closed, "SplashScene", "Class_FirstScene", 1500));
            var popup = UnityEngine.Object.FindObjectOfType<PopupManager>();
            Assert.Equal("SplashScene", SceneManager.GetActiveScene().name);
            Assert.True(popup && popup.background.activeSelf && popup.okDialogObject.activeSelf);
            Assert.Equal("Thử lại", popup.okLabel.text);
        }

        public void Dispose() => w.Dispose();
    }
}
