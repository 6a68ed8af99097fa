/*
 * Fetches a user's picture into a Pictures folder under application data, reusing a cached copy
 * while it is still valid. Get stores the login and path in instance fields and queues
 * GetThreadFunc on the thread pool, so both events fire on a pool thread. A file counts as valid
 * only if it is not byte-for-byte the embedded placeholder image and it decodes as a bitmap.
 * Because the work item reads the fields only when it runs, calls to Get on one instance must not
 * overlap.
 */
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.Net;

using log4net;


namespace NetSoul
{
	public class PictureDownloader
	{
		static readonly ILog				log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); 

		public event EventHandler			PictureAvailable;
		public event EventHandler			PictureUnavailable;
	
		int									_id;
		string								_login;
		string								_imagePath;
		static byte[]						_noPictureData;
		static string						_userPath;
	
		static PictureDownloader()
		{
			// The placeholder is read once for all instances and used only for comparison in
			// IsValidPicture.
			Stream stream = typeof(PictureDownloader).Assembly.GetManifestResourceStream("NetSoul.Ressources.nopic.jpg");
			BinaryReader reader = new BinaryReader(stream);
			_noPictureData = reader.ReadBytes((int)stream.Length);

			_userPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dotnetSoul\\";
		}

		public PictureDownloader()
		{
		}

		public void Stop()
		{
		}

		public void Get(int id, string login)
		{
			_id = id;
			_login = login;
			// For the login "bob", the path ends in "Pictures\bob.jpg" under the dotnetSoul
			// application-data folder.
			_imagePath = string.Format(_userPath + "\\Pictures\\{0}.jpg", _login);

			if (!Directory.Exists(_userPath + "/Pictures"))
				Directory.CreateDirectory(_userPath + "/Pictures");

			ThreadPool.QueueUserWorkItem(new WaitCallback(GetThreadFunc));
		}

		protected virtual void OnPictureAvailable()
		{
			// Both events pass null as sender and as event arguments, so handlers must not rely on
			// either.
			if (PictureAvailable != null)
				PictureAvailable(null, null);
		}
		protected virtual void OnPictureUnavailable()
		{
			if (PictureUnavailable != null)
				PictureUnavailable(null, null);
		}
		void GetThreadFunc(Object state)
		{
			try
			{
				if (log.IsDebugEnabled)
					log.Debug("Trying : " + _imagePath);

				if (File.Exists(_imagePath) && IsValidPicture(_imagePath))
				{
					log.Debug("OK, photo found !");

					OnPictureAvailable();
					return ;
				}

				if (log.IsDebugEnabled)
					log.Debug("Photo not found, downloading ...");
			
				WebClient wc = new WebClient();
				wc.DownloadFile("http://www.school.example/intra/photo.php?login=" + _login, _imagePath);

				if (IsValidPicture(_imagePath))
				{
					if (log.IsDebugEnabled)
						log.Debug("Download ok !");

					OnPictureAvailable();
				}
				else
				{
					// Removing the rejected file makes the next Get download again instead of
					// treating it as cached.
					File.Delete(_imagePath);

					if (log.IsDebugEnabled)
						log.DebugFormat("Downloaded file {0} is not valid !", _imagePath);

					OnPictureUnavailable();
				}
			}
			catch (Exception ex)
			{
				if (log.IsDebugEnabled)
					log.Debug(ex.ToString());

				OnPictureUnavailable();
			}
		}

		bool IsValidPicture(string fileName)
		{
			try
			{
				using (Stream file = new FileStream(fileName, FileMode.Open))
				{
					BinaryReader reader = new BinaryReader(file);
					byte[] data = reader.ReadBytes((int)file.Length);

					// Bytes are compared only when the lengths match. An exact copy of the
					// placeholder means the server has no real photo.
					if (data.Length == _noPictureData.Length)
					{
						bool differs = false;

						for (int i = 0; i < data.Length; i++)
							if (data[i] != _noPictureData[i])
							{
								differs = true;
								break;
							}

						if (!differs)
							return false;
					}
				}

				using (FileStream stream = File.OpenRead(fileName))
				{
					// Decoding is the validity test: an undecodable file throws and is deleted in
					// the catch.
					Bitmap bmp = new Bitmap(stream);
					bmp.Dispose();
				}

				return true;
			}
			catch 
			{ 
				File.Delete(fileName);
			}

			return false;
		}

	}
}
