/*
 * Checks Network's request cycle against a local HTTP game server that answers from JSON files in
 * a temporary folder made for each test. The constructor points Network's static settings at that
 * server and hooks the begin, ended and errored callbacks into f_events. Each test writes the
 * reply files it needs, sends an API, runs frames until IsConnecting is false, then checks
 * success, error code, response fields, the body the server saw and the event order. Dispose puts
 * the static settings back and removes the server and folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Evlelia;
using Evlelia.Api;
using Evlelia.Stubs;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The screens' use of Network: send an API, run frames while IsConnecting, then read IsSuccess / GetErrorCode,
	/// against the game server stand-in on 127.0.0.1 with the test's own responses folder.
	[Collection("engine")]
	public class NetworkTests : IDisposable
	{
		/// <summary>
		/// Status 1 with error code 0 is the header every success reply here uses; error replies
		/// change status and error code instead.
		/// </summary>
		private const string SUCCESS_HEADER = "{\"status\":1,\"status_param\":\"\",\"error_code\":0}";
		/// <summary>
		/// A wall-clock bound on runs of frames, separate from the game's own time-out, which is
		/// counted in frames.
		/// </summary>
		private static readonly TimeSpan REAL_TIME_LIMIT = TimeSpan.FromSeconds(20);

		private string f_responsesDir;
		private GameServer f_server;
		private SystemConfig f_config;
		private List<string> f_events = new List<string>();

		public NetworkTests()
		{
			EngineLoop.Reset();
			// A fresh folder per test keeps one test's reply files from answering another's
			// requests.
			f_responsesDir = Path.Combine(Path.GetTempPath(), "evlelia-network-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(f_responsesDir);
			f_server = GameServer.Start(f_responsesDir);
			f_config = new GameObject("SystemConfig").AddComponent<SystemConfig>();
			Network.serverURL = f_server.url;
			// None sends real HTTP to serverURL; Offline, set by one test, answers without the
			// server.
			Network.connectServerType = Network.ServerType.None;
			Network.apiPath = Network.PATH_API;
			Network.SetEvent(OnBegin, OnEnded, OnErrored);
			Network.DisableConnectWhenResuming();
			Network.SetBackToTitle(false);
			Network.CreateInstance();
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			Network.SetEvent(null, null, null);
			Network.DisableConnectWhenResuming();
			Network.serverURL = string.Empty;
			Network.connectServerType = Network.ServerType.None;
			f_server.Stop();
			Directory.Delete(f_responsesDir, true);
		}

		private void OnBegin(Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			f_events.Add("begin " + apiType);
		}

		private void OnEnded(Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			f_events.Add("ended " + apiType);
		}

		private void OnErrored(Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			f_events.Add("errored " + apiType);
		}

		private void WriteResponse(string apiName, string json)
		{
			// The server looks up the reply by API name, so the file is named after the API class.
			System.IO.File.WriteAllText(Path.Combine(f_responsesDir, apiName + ".json"), json);
		}

		/// Runs frames until the request has ended (a real reply comes in real time); returns the frames run.
		private static int RunFramesWhileConnecting()
		{
			Stopwatch watch = Stopwatch.StartNew();
			int frames = 0;
			while (Network.IsConnecting())
			{
				// Fails instead of hanging if the frames never end the request; the returned count
				// is what the time-out test compares.
				Assert.True(watch.Elapsed < REAL_TIME_LIMIT, "the request did not end in real time");
				EngineLoop.RunFrame();
				frames++;
			}
			return frames;
		}

		[Fact]
		public void RequestReachesServerAndReplyFillsResponse()
		{
			WriteResponse("AccessCodeCreate", "{\"header\":" + SUCCESS_HEADER + ",\"data\":{\"access_code\":\"XK42\"}}");
			AccessCodeCreate api = new AccessCodeCreate();
			api.request.device_id = "device-7";

			Network.RequestToServer(api, 0, true, true);
			// The request is in flight at once, and success stays false until a reply has been
			// read.
			Assert.True(Network.IsConnecting());
			Assert.False(Network.IsSuccess(api));
			RunFramesWhileConnecting();

			string request = f_server.GetLastRequest("AccessCodeCreate");
			Assert.NotNull(request);
			Assert.Contains("\"device_id\":\"device-7\"", request);
			Assert.True(Network.IsSuccess(api));
			Assert.Equal(Network.ErrorCode.None, Network.GetErrorCode(api));
			Assert.Equal("XK42", api.response.access_code);
			Assert.Equal(new List<string> { "begin AccessCodeCreate", "ended AccessCodeCreate" }, f_events);
		}

		[Fact]
		public void ReplyWithoutFileIsTheServersOfflineReply()
		{
			PlayerCreate api = new PlayerCreate();

			// No reply file is written, yet the server still records the request and answers with
			// its built-in reply.
			Network.RequestToServer(api, -1, false, true);
			RunFramesWhileConnecting();

			Assert.NotNull(f_server.GetLastRequest("PlayerCreate"));
			Assert.True(Network.IsSuccess(api));
			Assert.Equal(12345678, api.response.userCode);
		}

		[Fact]
		public void ErrorCodeInHeaderGivesItsErrorCode()
		{
			WriteResponse("GachaDraw", "{\"header\":{\"status\":-1,\"status_param\":\"\",\"error_code\":900200}}");
			GachaDraw api = new GachaDraw();
			api.errorDialogOpen = false;	// as a screen that shows its own error

			Network.RequestToServer(api);
			RunFramesWhileConnecting();

			Assert.False(Network.IsSuccess(api));
			// The header's error code becomes a named ErrorCode, and only the errored event
			// follows begin, never ended.
			Assert.Equal(Network.ErrorCode.GoldUseShort, Network.GetErrorCode(api));
			Assert.Equal(new List<string> { "begin GachaDraw", "errored GachaDraw" }, f_events);
			Assert.False(Network.IsBackToTitle());
		}

		[Fact]
		public void MaintenanceReplySendsBackToTitle()
		{
			WriteResponse("Login", "{\"header\":{\"status\":-3,\"status_param\":\"\",\"error_code\":0}}");
			Login api = new Login();
			api.errorDialogOpen = false;

			Network.RequestToServer(api, -1, true, true);
			RunFramesWhileConnecting();

			Assert.False(Network.IsSuccess(api));
			// A status of -3 with error code 0 ends as SystemError and raises the back-to-title
			// flag that the constructor cleared.
			Assert.Equal(Network.ErrorCode.SystemError, Network.GetErrorCode(api));
			Assert.True(Network.IsBackToTitle());
		}

		[Fact]
		public void NoReplyWithinTimeOutEndsAsFailed()
		{
			// Port 0 lets the system pick a free port; the listener is never read from, so only
			// the time-out can end the request.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			try
			{
				f_config.networkTimeOut = 1;
				Network.serverURL = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
				PlayerDataGet api = new PlayerDataGet();
				api.errorDialogOpen = false;

				Network.RequestToServer(api);
				int frames = RunFramesWhileConnecting();

				// The time-out is counted in frames: with networkTimeOut 1 and an fps of 30 it
				// would end after exactly 30 frames.
				Assert.Equal(f_config.networkTimeOut * f_config.fps, frames);
				Assert.False(Network.IsSuccess(api));
				Assert.Equal(Network.ErrorCode.TimeOut, Network.GetErrorCode(api));
				Assert.Equal(new List<string> { "begin PlayerDataGet", "errored PlayerDataGet" }, f_events);
			}
			finally
			{
				silent.Stop();
			}
		}

		[Fact]
		public void OfflineServerTypeAnswersWithoutHttp()
		{
			Network.connectServerType = Network.ServerType.Offline;
			PlayerCreate api = new PlayerCreate();

			Network.RequestToServer(api, -1, false, true);
			int frames = RunFramesWhileConnecting();

			// Offline answers within a single frame and the server records nothing.
			Assert.Equal(1, frames);
			Assert.True(Network.IsSuccess(api));
			Assert.Equal(12345678, api.response.userCode);
			Assert.Equal("A0B1C2D3E4F5G6H7", api.response.deviceId);
			Assert.Null(f_server.GetLastRequest("PlayerCreate"));
		}

		[Fact]
		public void RequestsGoOneAtATime()
		{
			WriteResponse("Login", "{\"header\":" + SUCCESS_HEADER + ",\"data\":{\"loginData\":{\"totalLoginCnt\":3,\"continueLoginCnt\":2}}}");
			Login login = new Login();
			PlayerCreate playerCreate = new PlayerCreate();

			Network.RequestToServer(login);
			// The second request waits in a queue: only Login has begun, and IsConnecting stays
			// true until both are done, so one loop runs them in order.
			Network.RequestToServer(playerCreate);
			Assert.Equal(new List<string> { "begin Login" }, f_events);
			RunFramesWhileConnecting();

			Assert.Equal(new List<string> { "begin Login", "ended Login", "begin PlayerCreate", "ended PlayerCreate" }, f_events);
			Assert.True(Network.IsSuccess(login));
			Assert.Equal(3, login.response.loginData.totalLoginCnt);
			Assert.True(Network.IsSuccess(playerCreate));
		}

		[Fact]
		public void ServerTimeSetsGameTime()
		{
			WriteResponse("CommonTime", "{\"header\":" + SUCCESS_HEADER + ",\"data\":{\"unix_time\":1500000000}}");
			CommonTime api = new CommonTime();

			Network.RequestToServer(api, -1, true, true);
			RunFramesWhileConnecting();

			Assert.True(Network.IsSuccess(api));
			Assert.Equal(1500000000L, Work.gameTime);
		}

		[Fact]
		public void ResumingConnectsWhenEnabled()
		{
			// A resume with connecting disabled starts nothing.
			EngineLoop.SendApplicationPause(false);
			Assert.False(Network.IsConnecting());

			Network.EnableConnectWhenResuming();
			// Once enabled, a resume sends CommonTime by itself, without calling the begin or
			// ended callbacks.
			EngineLoop.SendApplicationPause(false);
			Assert.True(Network.IsConnecting());
			RunFramesWhileConnecting();

			Assert.NotNull(f_server.GetLastRequest("CommonTime"));
			Assert.Empty(f_events);
		}

		[Fact]
		public void NoServerAddressEndsAsFailed()
		{
			Network.serverURL = string.Empty;
			Login api = new Login();
			api.errorDialogOpen = false;

			Network.RequestToServer(api);
			RunFramesWhileConnecting();

			// An empty address ends as Failed rather than as a time-out.
			Assert.Equal(Network.ErrorCode.Failed, Network.GetErrorCode(api));
		}

		[Fact]
		public void ErrorDialogHoldsTheRequestUntilItsOKButtonEndsItAsFailed()
		{
			WriteResponse("GachaDraw", "{\"header\":{\"status\":-1,\"status_param\":\"\",\"error_code\":900200}}");
			GachaDraw api = new GachaDraw();

			Network.RequestToServer(api);
			GameObject okButton = null;
			// Up to 600 frames for the error dialog's OK button to appear and become touchable; a
			// found but untouchable button counts as not there yet.
			for (int i = 0; i < 600 && okButton == null; i++)
			{
				EngineLoop.RunFrame();
				okButton = GameObject.Find("button_ok");
				if (okButton != null && UICamera.FindTouchTarget(okButton) == null)
				{
					okButton = null;
				}
			}
			Assert.NotNull(okButton);
			// the request waits for the dialog
			EngineLoop.RunFrame();
			Assert.True(Network.IsConnecting());
			Assert.Equal(new List<string> { "begin GachaDraw" }, f_events);

			Assert.True(UICamera.Tap(okButton));
			// The tap ends the dialog, and only then does the request end, as an error with the
			// header's code.
			RunFramesWhileConnecting();

			Assert.False(Network.IsSuccess(api));
			Assert.Equal(Network.ErrorCode.GoldUseShort, Network.GetErrorCode(api));
			Assert.Equal(new List<string> { "begin GachaDraw", "errored GachaDraw" }, f_events);
			Assert.Null(GameObject.Find("button_ok"));
		}
	}
}
