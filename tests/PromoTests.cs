// Cross-promotion buttons: each button fetches its image and link from an FTP server on this machine
// (Debian's python3-pyftpdlib, started here on a free port), keeps them in persistentDataPath and shows itself.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class PromoTests : GameTest
	{
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
		readonly LocalFtp ftp = new LocalFtp();

		LavaNativeAdHolder MenuWithPromo()
		{
			FinishedTutorialsSave();
			Start();
			Run("wait 2");
			Assert.Equal("Menu", Scene());
			return UnityEngine.Object.FindObjectOfType<LavaNativeAdHolder>();
		}

		[Fact]
		public void ButtonsShowTheFetchedImageAndOpenTheFetchedLink()
		{
			for (int i = 0; i < Promo.Buttons; i++)
			{
				ftp.Put("ImageAndroid_" + i + ".png", Png);
				ftp.Put("LinkAndroid_" + i + ".txt", System.Text.Encoding.UTF8.GetBytes("https://example.org/game" + i));
			}
			var holder = MenuWithPromo();
			Run("wait 1");
			var screen = Screen();
			Assert.Contains("button PromoButton1", screen);
			Assert.DoesNotContain("PromoButton0 (not interactable)", screen);
			Assert.Equal(1, GameObject.Find("PromoButton0").GetComponent<Button>().image.sprite.texture.width);
			Assert.Equal(Png, File.ReadAllBytes(Path.Combine(SaveFolder, "Image_0.png")));
			Assert.Equal(Color.white, holder.GetComponent<Image>().color);
			Run("click PromoButton1");
			Assert.Equal("https://example.org/game1", Application.openedUrls.Last());
		}

		[Fact]
		public void AButtonWhoseDownloadFailsStaysHiddenAndSoDoesTheHolder()
		{
			ftp.Put("ImageAndroid_0.png", Png);
			File.WriteAllText(Path.Combine(SaveFolder, "Link_0.txt"), "https://example.org/game0");   // kept by a session that was killed
			ftp.Put("ImageAndroid_1.png", Png);
			ftp.Put("LinkAndroid_1.txt", System.Text.Encoding.UTF8.GetBytes("https://example.org/game1"), breaksOff: true);
			var holder = MenuWithPromo();
			Run("wait 6");
			Assert.DoesNotContain("PromoButton", Screen());
			Assert.Equal(Color.clear, holder.GetComponent<Image>().color);
		}

		public override void Dispose()
		{
			base.Dispose();
			ftp.Dispose();
		}

		/// <summary>An FTP server on 127.0.0.1 serving a temporary folder to a user of this run; PROMO_FTP_HOST names it, PROMO_FTP_USER and
		/// PROMO_FTP_PASSWORD log in.
		/// .NET asks SIZE before TYPE I, and pyftpdlib refuses SIZE in ASCII mode, so it answers it in both (as vsftpd does).
		/// A file put with breaksOff has its transfer broken off after its first bytes, as a failing network does.</summary>
		sealed class LocalFtp : IDisposable
		{
			const string Server = @"import os, sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer
class BreaksOff:
    def __init__(self, f): self.f, self.name, self.sent = f, f.name, False
    closed = property(lambda self: self.f.closed)
    def read(self, n):
        if self.sent: raise OSError(5, 'Input/output error')
        self.sent = True
        return self.f.read(12)
    def close(self): self.f.close()
class FS(AbstractedFS):
    def open(self, filename, mode):
        f = AbstractedFS.open(self, filename, mode)
        return BreaksOff(f) if os.path.exists(filename + '.breaksoff') else f
class Handler(FTPHandler):
    abstracted_fs, use_sendfile = FS, False
    def ftp_SIZE(self, path):
        mode, self._current_type = self._current_type, 'i'
        try: return FTPHandler.ftp_SIZE(self, path)
        finally: self._current_type = mode
Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_user(sys.argv[2], sys.argv[3], sys.argv[1])
server = FTPServer(('127.0.0.1', 0), Handler)
print(server.address[1], flush=True)
server.serve_forever()";
			readonly string root = Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"));
			readonly Process server;

			public LocalFtp()
			{
				Directory.CreateDirectory(Path.Combine(root, Application.identifier));
				var start = new ProcessStartInfo("/usr/bin/python3") { RedirectStandardOutput = true, RedirectStandardError = true };
				string user = "promo", password = Guid.NewGuid().ToString("N");
				foreach (var a in new[] { "-c", Server, root, user, password }) start.ArgumentList.Add(a);
				server = Process.Start(start);
				server.ErrorDataReceived += (s, e) => { };
				server.BeginErrorReadLine();
				var port = server.StandardOutput.ReadLine() ?? throw new InvalidOperationException("no FTP server: apt-get install python3-pyftpdlib");
				Environment.SetEnvironmentVariable("PROMO_FTP_HOST", $"ftp://127.0.0.1:{port}/");
				Environment.SetEnvironmentVariable("PROMO_FTP_USER", user);
				Environment.SetEnvironmentVariable("PROMO_FTP_PASSWORD", password);
			}

			public void Put(string name, byte[] data, bool breaksOff = false)
			{
				File.WriteAllBytes(Path.Combine(root, Application.identifier, name), data);
				if (breaksOff) File.WriteAllText(Path.Combine(root, Application.identifier, name + ".breaksoff"), "");
			}

			public void Dispose()
			{
				Environment.SetEnvironmentVariable("PROMO_FTP_HOST", null);
				Environment.SetEnvironmentVariable("PROMO_FTP_USER", null);
				Environment.SetEnvironmentVariable("PROMO_FTP_PASSWORD", null);
				server.Kill();
				server.WaitForExit();
				Directory.Delete(root, true);
			}
		}
	}
}
