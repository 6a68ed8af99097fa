using System;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace NetSoul.Tests
{
	/// <summary>
	/// Tests that change the process's web proxy run alone.
	/// </summary>
	[CollectionDefinition("Web services", DisableParallelization = true)]
	public class WebServicesCollection
	{
	}

	/// <summary>
	/// The web service jobs, against the web services stand-in (stubs/WebServices). The proxy is
	/// set in process, as Mono does from http_proxy.
	/// </summary>
	[Collection("Web services")]
	public sealed class WebServicesTests : IDisposable
	{
		private readonly StandIn _web;
		private readonly IWebProxy _systemProxy = WebRequest.DefaultWebProxy;

		public WebServicesTests()
		{
			// The stand-in starts with no stored contact lists.
			string lists = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "userlists");
			if (Directory.Exists(lists))
			{
				Directory.Delete(lists, true);
			}
			_web = new StandIn("WebServices.exe");
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + _web.Port);
		}

		public void Dispose()
		{
			WebRequest.DefaultWebProxy = _systemProxy;
			_web.Dispose();
		}

		private static void Wait(WaitHandle handle)
		{
			Assert.True(handle.WaitOne(10000), "The event was not raised.");
		}

		/// <summary>
		/// The program's folder under ApplicationData, where the downloads go.
		/// </summary>
		private static string UserFolder()
		{
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dotnetSoul");
			Directory.CreateDirectory(folder);
			return folder;
		}

		private static string Data(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
		}

		[Fact]
		public void PictureDownloaderSavesAPhotoAndRefusesTheNoPictureImage()
		{
			string pictures = Path.Combine(UserFolder(), "Pictures");
			File.Delete(Path.Combine(pictures, "alice_a.jpg"));
			File.Delete(Path.Combine(pictures, "bob_b.jpg"));
			ManualResetEvent available = new ManualResetEvent(false);
			ManualResetEvent unavailable = new ManualResetEvent(false);
			PictureDownloader alice = new PictureDownloader();
			alice.PictureAvailable += delegate { available.Set(); };
			PictureDownloader bob = new PictureDownloader();
			bob.PictureUnavailable += delegate { unavailable.Set(); };

			alice.Get(1, "alice_a");
			bob.Get(2, "bob_b");

			Wait(available);
			Wait(unavailable);
			Assert.Equal(File.ReadAllBytes(Data("photos/alice_a.jpg")), File.ReadAllBytes(Path.Combine(pictures, "alice_a.jpg")));
			Assert.False(File.Exists(Path.Combine(pictures, "bob_b.jpg")));
		}

		[Fact]
		public void VersionCheckerTellsOfANewerReleaseOfItsEditionOnly()
		{
			UserFolder();
			bool olderRaised = false;
			new VersionChecker("stable").NewVersionAvailable += delegate { olderRaised = true; };
			NewVersionEventArgs newer = null;
			ManualResetEvent raised = new ManualResetEvent(false);
			new VersionChecker("dotnetSoul").NewVersionAvailable += delegate(object sender, EventArgs e)
			{
				newer = (NewVersionEventArgs)e;
				raised.Set();
			};

			Wait(raised);
			Assert.Equal(new Version(0, 99, 31, 0), newer.Version);
			Assert.Equal(new DateTime(2005, 11, 20), newer.ReleaseDate);
			Assert.Equal("Contact list kept on the server.", newer.Description);
			Assert.Equal(File.ReadAllBytes(Data("releases/dotnetSoul-0.99.31.zip")), File.ReadAllBytes(newer.File));
			Assert.False(olderRaised);
		}

		[Fact]
		public void SubmitReportIsKept()
		{
			string description = "Crashed " + Guid.NewGuid();

			new UserSupportService.UserSupportService().SubmitReport("Alice", "alice@mail.example", "Crash", description, "at NetSoul.EntryPoint.Main()");

			Assert.Contains(description, File.ReadAllText(Data("reports.txt")));
		}
	}
}
