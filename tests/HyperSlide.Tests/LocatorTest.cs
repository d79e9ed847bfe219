/*
 * Base class for the service tests. Each test instance gets its own temporary home, points
 * LocalApplicationData into it, and installs a new CustomServiceLocator, so stores from different
 * tests never share files. Helpers build input documents (a PDF of blank pages, a .pptx holding
 * only slide entry names), pick an unused port and run a small HTTP server. Dispose deletes the
 * home.
 */
using DependencyResolution;
using HyperSlide.Core.Services;
using ImageMagick;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// ServiceLocator.Current is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HyperSlide.Tests
{
    /// <summary>
    /// Joins the services as App does, over a store under a LocalApplicationData of the test's own.
    /// </summary>
    public abstract class LocatorTest : IDisposable
    {
        /// <summary>
        /// Passed to the locator; FeedbackTests expects it as the feedback event's action.
        /// </summary>
        protected const string Version = "1.0.0.0";
        /// <summary>
        /// The Guid gives each test instance a home that no other test shares.
        /// </summary>
        protected readonly string Home = Path.Combine(Path.GetTempPath(), "slideninja-tests-" + Guid.NewGuid());

        protected LocatorTest()
        {
            Directory.CreateDirectory(Home);
            // Mono takes LocalApplicationData from XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, "local"));
            // The environment variable is set before this, so the locator's services find the
            // test's own LocalApplicationData.
            ServiceLocator.SetServiceLocator(() => new CustomServiceLocator(Version));
        }

        protected static T Get<T>() where T : class
        {
            return ServiceLocator.Current.GetInstance<T>();
        }

        protected string StoreFolder
        {
            get { return Get<ISettingsService>().RetrieveSettings().StoreFolder; }
        }

        protected string MakePdf(int pages)
        {
            var path = Path.Combine(Home, "deck.pdf");
            // One blank 200x150 image per page; Magick.NET picks PDF from the .pdf extension.
            using (var images = new MagickImageCollection())
            {
                for (var page = 0; page < pages; page++)
                {
                    images.Add(new MagickImage(MagickColors.White, 200, 150));
                }
                images.Write(path);
            }
            return path;
        }

        protected string MakePptx(int slides)
        {
            var path = Path.Combine(Home, "deck.pptx");
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                zip.CreateEntry("[Content_Types].xml");
                for (var slide = 1; slide <= slides; slide++)
                {
                    zip.CreateEntry($"ppt/slides/slide{slide}.xml");
                    zip.CreateEntry($"ppt/slides/_rels/slide{slide}.xml.rels");
                }
            }
            return path;
        }

        /// <summary>
        /// A port on this machine that nothing listens on.
        /// </summary>
        protected static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read and then released.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Answers every request, whatever its host, with 200 and the body; for proxied requests too.
        /// </summary>
        protected static HttpListener Serve(int port, Func<string> body)
        {
            var listener = new HttpListener();
            // The * host part matches any host, so requests sent to other hosts through the proxy
            // are answered too.
            listener.Prefixes.Add($"http://*:{port}/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        // Blocks until a request arrives; the body function is called again for
                        // each request.
                        var context = listener.GetContext();
                        var bytes = Encoding.UTF8.GetBytes(body());
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        // Closing the listener makes GetContext throw, which ends the loop.
                        return;
                    }
                }
            });
            return listener;
        }

        public virtual void Dispose()
        {
            try
            {
                // Deletes recursively; an IOException is ignored, so a file still in use does not
                // fail the test.
                Directory.Delete(Home, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
