/*
 * Checks for a newer release in the background as soon as an instance is constructed. A
 * thread-pool job downloads an XML feed, finds the edition named by rootName and compares its
 * version with this assembly's. When the feed is newer and the file URL uses HTTPS, the file is
 * saved under the application-data folder. NewVersionAvailable is then raised on the pool thread
 * with a NewVersionEventArgs.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Threading;
using System.Globalization;
using System.IO;

namespace NetSoul
{
	public class VersionChecker
	{
        public event EventHandler NewVersionAvailable;
		string _rootName;
		static string _userPath;

		static VersionChecker()
		{
			_userPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dotnetSoul\\";
		}

		public VersionChecker(string rootName)
		{
			_rootName = rootName;
			// The check starts here, so a handler attached after the job raises the event never
			// hears of it.
			ThreadPool.QueueUserWorkItem(new WaitCallback(CheckNewVersionThreadFunc));
		}

		void CheckNewVersionThreadFunc(Object state)
		{
			try
			{
				WebClient wc = new WebClient();
				byte[] feed = wc.DownloadData("https://updates.example/netsoul/dotnetsoul/dotnetsoul.xml");

				XmlDocument doc = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the feed are not
				// fetched.
				doc.XmlResolver = null;
				doc.LoadXml(Encoding.UTF8.GetString(feed));

				// For rootName "Windows", the query selects edition[@name='Windows']; if no such
				// edition exists, nothing happens.
				XmlNode release = doc.SelectSingleNode("/dotnetSoul/editions/edition[@name='" + _rootName + "']/latestRelease");
				if (release != null)
				{
					Version version = new Version(release.Attributes["version"].Value);
					// The date must match yyyy/MM/dd exactly, or ParseExact throws and the empty
					// catch ends the check.
					DateTime releaseDate = DateTime.ParseExact(release.Attributes["date"].Value, "yyyy/MM/dd", CultureInfo.InvariantCulture);
					bool isBeta = bool.Parse(release.Attributes["beta"].Value);
					Uri file = new Uri(release["file"].InnerText);
					string description = release["description"].InnerText;

					Version currentVersion = GetType().Assembly.GetName().Version;
					// Only a file fetched over HTTPS is offered: over plain HTTP it could be swapped on the way.
					if (currentVersion < version && file.Scheme == Uri.UriSchemeHttps)
					{
						// For the path "/files/setup.exe", n is 6 and the saved name is
						// "setup.exe".
						int n = file.AbsolutePath.LastIndexOf("/");
						string fileName = _userPath + "\\" + file.AbsolutePath.Substring(n + 1);

						wc.DownloadFile(file.ToString(), fileName);

						if (this.NewVersionAvailable != null)
							NewVersionAvailable(this, new NewVersionEventArgs(releaseDate, version, fileName, description, isBeta));
					}
				}
			}
			catch {}
		}

	}

	/// <summary>
	/// Read-only carrier of the release details. File holds the local path of the downloaded file,
	/// not the feed URL.
	/// </summary>
	public class NewVersionEventArgs : EventArgs
	{
		DateTime _releaseDate;
		Version _version;
		string _file;
		string _description;
		bool _isBeta;

		public NewVersionEventArgs(DateTime releaseDate, Version version, string file, string description, bool isBeta)
		{
			_releaseDate	= releaseDate;
			_file			= file;
			_description	= description;
			_isBeta			= isBeta;
			_version		= version;
		}

		public DateTime ReleaseDate
		{
			get { return _releaseDate; }
		}
		public Version Version
		{
			get { return _version; }
		}
		public string File
		{
			get { return _file; }
		}
		public string Description
		{
			get { return _description; }
		}
		public bool IsBeta
		{
			get { return _isBeta; }
		}
	}
}
