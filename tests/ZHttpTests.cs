/*
 * Checks that a zhttp address is fetched like the HTTP address with the same host and path, and
 * that compressed replies are unpacked. Each check goes through Fetch, which starts a one-request
 * HttpListener on a free loopback port. That listener reports what the request carried and answers
 * "WIC reply", packed by the given function and labelled with the given encoding.
 */
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ObveTec.Net;
using Xunit;

namespace Tests
{
    public class ZHttpTests
    {
        /// <summary>
        /// Registers the scheme once, before any test runs, so the later call to Register reports
        /// false.
        /// </summary>
        static ZHttpTests()
        {
            ZHttpProtocol.Register();
        }

        [Fact]
        public void ZhttpRequestReachesHttpAddressAskingDeflateAndUnpacksDeflateReply()
        {
            string acceptEncoding = null;
            string path = null;
            var reply = Fetch("deflate", Deflate, (enc, p) =>
            {
                acceptEncoding = enc;
                path = p;
            });

            // An unpacked reply reports a ContentLength of -1, not the packed size.
            Assert.Equal(("WIC reply", -1L), reply);
            // Repeats the fetch through BeginGetResponse and EndGetResponse instead of
            // GetResponse.
            Assert.Equal(("WIC reply", -1L), Fetch("deflate", Deflate, (enc, p) => { }, true));
            Assert.Equal("deflate", acceptEncoding);
            Assert.Equal("/apl/list", path);
            Assert.False(ZHttpProtocol.Register());
        }

        [Fact]
        public void GzipReplyIsUnpackedAndPlainReplyPassesThrough()
        {
            Assert.Equal(("WIC reply", -1L), Fetch("gzip", Gzip, (enc, p) => { }));
            // With no encoding, no Content-Encoding header is sent and the bytes are not packed,
            // so the 9-byte UTF-8 length of "WIC reply" comes through.
            Assert.Equal(("WIC reply", 9L), Fetch(null, b => b, (enc, p) => { }));
        }

        private static (string Body, long Length) Fetch(string encoding, System.Func<byte[], byte[]> pack, System.Action<string, string> seen,
            bool asynchronous = false)
        {
            int port = FreePort();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // Serves exactly one request, and calls seen before writing the reply.
                Task server = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    seen(context.Request.Headers["Accept-Encoding"], context.Request.Url.AbsolutePath);
                    byte[] reply = pack(Encoding.UTF8.GetBytes("WIC reply"));
                    if (encoding != null)
                    {
                        context.Response.AddHeader("Content-Encoding", encoding);
                    }
                    context.Response.ContentLength64 = reply.Length;
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.OutputStream.Close();
                });

                WebRequest request = WebRequest.Create("zhttp://127.0.0.1:" + port + "/apl/list");
                (string Body, long Length) fetched;
                using (WebResponse response = asynchronous ? request.EndGetResponse(request.BeginGetResponse(null, null)) : request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    fetched = (reader.ReadToEnd(), response.ContentLength);
                }
                // Wait rethrows any failure from the server task, and the test fails if that task
                // takes longer than ten seconds.
                Assert.True(server.Wait(10000));
                return fetched;
            }
        }

        private static byte[] Deflate(byte[] data)
        {
            // ToArray still works after disposing the compressor closes this stream.
            MemoryStream packed = new MemoryStream();
            using (DeflaterOutputStream zlib = new DeflaterOutputStream(packed))
            {
                zlib.Write(data, 0, data.Length);
            }
            return packed.ToArray();
        }

        private static byte[] Gzip(byte[] data)
        {
            MemoryStream packed = new MemoryStream();
            using (GZipStream gzip = new GZipStream(packed, CompressionMode.Compress))
            {
                gzip.Write(data, 0, data.Length);
            }
            return packed.ToArray();
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose an unused port, which is released again before the
            // listener binds it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
