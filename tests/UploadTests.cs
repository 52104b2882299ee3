/*
 * Runs the upload page end to end, with nginx passing every request to a Mono FastCGI host. Both
 * servers run on free loopback ports and serve a fresh folder that holds copies of the page files.
 * The page is fetched once for its hidden form fields. Files are then posted as the page's own
 * form would send them, and the test checks the message label and the Upload folder. Both servers
 * are stopped in the finally block whether or not the assertions pass.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace PAY.Tests
{
    /// <summary>
    /// The example's upload page (Files.Upload) served as a user reaches it: Debian's ASP.NET host
    /// fastcgi-mono-server4 behind nginx, both on loopback ports of this machine.
    /// </summary>
    public class UploadTests
    {
        private static int FreePort()
        {
            // Binding to port 0 lets the OS pick a free port, and the listener is stopped so that
            // a server process can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static Process Run(string file, string arguments)
        {
            // Shell execution is turned off, which the redirection of output and error requires,
            // and the returned Process is what the finally block kills.
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        }

        private static string Post(HttpClient client, string url, string page, string fileName)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            // A WebForms postback needs the __VIEWSTATE and __EVENTVALIDATION values from the
            // fetched page, read from their input tags; a field the page lacks is sent empty.
            foreach (string field in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
                form.Add(new StringContent(Regex.Match(page, "id=\"" + field + "\" value=\"([^\"]*)\"").Groups[1].Value), field);
            // Sending the button's name with its caption makes the page handle the post as that
            // button's click.
            form.Add(new StringContent("上傳"), "btnUpload");
            // Every post carries the same four bytes, so only the file name's extension separates
            // the accepted case from the refused one.
            form.Add(new ByteArrayContent(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }), "FileUpload1", fileName);
            string answer = client.PostAsync(url, form).Result.Content.ReadAsStringAsync().Result;
            // The result is the text inside the lblMessage span, or empty when the response has no
            // such span.
            return Regex.Match(answer, "<span id=\"lblMessage\">([^<]*)</span>").Groups[1].Value;
        }

        [Fact]
        public void UploadPage_StoresXlsAndRefusesExe()
        {
            string site = Ui.NewFolder();
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "upload")))
                File.Copy(file, Path.Combine(site, Path.GetFileName(file)));
            File.Copy(Path.Combine(bin, "PELDERIX.Library.ToolKit.dll"), Path.Combine(site, "bin", "PELDERIX.Library.ToolKit.dll"));
            int fastCgiPort = FreePort();
            int httpPort = FreePort();
            string conf = Path.Combine(site, "nginx.conf");
            // Every file nginx writes (pid, error log, temp bodies) lands in the site folder.
            // SCRIPT_FILENAME is built from the request path, and PATH_INFO is sent empty.
            File.WriteAllText(conf, "pid " + site + "/nginx.pid; error_log " + site + "/error.log; worker_processes 1; events { worker_connections 16; }\n"
                + "http { access_log off; client_body_temp_path " + site + "/body; fastcgi_temp_path " + site + "/fastcgi;\n"
                + "server { listen 127.0.0.1:" + httpPort + "; location / { include /etc/nginx/fastcgi_params; "
                + "fastcgi_param SCRIPT_FILENAME $document_root$fastcgi_script_name; fastcgi_param PATH_INFO \"\"; fastcgi_pass 127.0.0.1:" + fastCgiPort + "; } } }\n");

            // The host serves the site folder as the application at "/" over TCP on the port nginx
            // forwards to.
            Process host = Run("fastcgi-mono-server4", "/applications=/:" + site + " /socket=tcp:127.0.0.1:" + fastCgiPort);
            // "daemon off" keeps nginx in the foreground as the started process.
            Process web = Run("nginx", "-e " + site + "/error.log -c " + conf + " -g \"daemon off;\"");
            try
            {
                HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
                string url = "http://127.0.0.1:" + httpPort + "/Default.aspx";
                string page = null;
                // Polls up to 300 times, 200 ms apart, while the servers start up, because a
                // failed request surfaces from .Result as an AggregateException.
                for (int i = 0; i < 300 && page == null; i++)
                {
                    try { page = client.GetStringAsync(url).Result; }
                    catch (AggregateException) { System.Threading.Thread.Sleep(200); }
                }

                // The .xls file is stored under Upload in the site folder, while the .exe gets the
                // refusal message and no file.
                Assert.Equal("上傳完成：PAY.xls", Post(client, url, page, "PAY.xls"));
                Assert.True(File.Exists(Path.Combine(site, "Upload", "PAY.xls")));
                Assert.Equal("上傳的檔案不符合上傳類型", Post(client, url, page, "setup.exe"));
                Assert.False(File.Exists(Path.Combine(site, "Upload", "setup.exe")));
            }
            finally
            {
                // Stopping through nginx's own -s stop with the same config lets it find its pid
                // file; the Mono host is killed outright.
                Run("nginx", "-e " + site + "/error.log -c " + conf + " -s stop").WaitForExit();
                host.Kill();
            }
        }
    }
}
