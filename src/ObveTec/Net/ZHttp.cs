/*
 * Adds a "zhttp" URI scheme that fetches over plain HTTP while asking for compressed replies and
 * unpacking them on read. ZHttpProtocol.Register maps the prefix to ZHttpWebRequestCreate, so
 * WebRequest.Create on a zhttp URI yields a ZHttpWebRequest that forwards nearly every member to
 * an inner HttpWebRequest. Responses come back as ZHttpWebResponse, which picks a gzip or inflate
 * stream from the Content-Encoding header and reports the zhttp URI as its response URI. Register
 * must run before any zhttp URI is passed to WebRequest.Create.
 */
using System;
using System.IO;
using System.Net;

using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace ObveTec.Net {
	class ZHttpWebRequest : WebRequest {
		HttpWebRequest	request;
		Uri				uri;

		internal ZHttpWebRequest(Uri uri) {
			this.uri = uri;
			request = (HttpWebRequest)WebRequest.Create(uri.AbsoluteUri.Substring(1));

			request.AllowWriteStreamBuffering = true;

			// Goes through the Headers override into the inner request's headers; only deflate is
			// offered, though the response side also unpacks gzip.
			Headers.Add("Accept-Encoding", "deflate");
		}

		override public  WebResponse GetResponse() {
			// The wrapped request is sent here, synchronously; the async pair below wraps its
			// response the same way.
			return new ZHttpWebResponse(request, uri);
		}

		#region Miscellaneous Pass-Through Stubs
		override public void Abort() {
			request.Abort();
		}
		
		override public IAsyncResult BeginGetRequestStream
			(AsyncCallback callback, object state)
		{
			return request.BeginGetRequestStream(callback, state);
		}
		
		override public IAsyncResult BeginGetResponse
			(AsyncCallback callback, object state)
		{ 
			return request.BeginGetResponse(callback, state);
		}
		 
		override public Stream EndGetRequestStream(IAsyncResult asyncResult)	{
			return request.EndGetRequestStream(asyncResult);
		}

		override public WebResponse EndGetResponse(IAsyncResult asyncResult) {
			return new ZHttpWebResponse(request.EndGetResponse(asyncResult), uri);
		}
		
		override public Stream GetRequestStream() {
			return request.GetRequestStream();
		}
		#endregion

		#region Properties
		override public string ConnectionGroupName {
			get { return request.ConnectionGroupName;}
			set { request.ConnectionGroupName = value; }
		}
		
		override public long ContentLength {
			get { return request.ContentLength; }
			set { request.ContentLength=value;  }
		}
		 
		override public string ContentType {
			get { return request.ContentType; }
			set { request.ContentType = value; }
		}
		
		override public ICredentials Credentials {
			get { return request.Credentials; }
			set { request.Credentials=value;  }
		}

		override public WebHeaderCollection Headers {
			get { return request.Headers; }
			set { request.Headers = value; }
		}
		
		override public string Method {
			get { return request.Method; }
			set { request.Method=value;  }
		}

		override public int Timeout {
			get { return request.Timeout; }
			set { request.Timeout=value;  }
		}

		override public bool PreAuthenticate {
			get { return request.PreAuthenticate; }
			set { request.PreAuthenticate = value; }
		}

		override public IWebProxy Proxy {
			get { return request.Proxy; }
			set { request.Proxy=value;  }
		}

		/// <summary>
		/// Returns the zhttp URI, not the http one the inner request actually contacts.
		/// </summary>
		override public Uri RequestUri {
			get { return uri; }
		}
		#endregion
	}

	public class ZHttpWebResponse : WebResponse {
		HttpWebResponse	response;
		Uri				uri;

		protected	ZHttpWebResponse() {
		}

		/// <summary>
		/// Sends the request by calling GetResponse on it, so a WebException for a failed request
		/// surfaces here unwrapped.
		/// </summary>
		internal ZHttpWebResponse(WebRequest request, Uri uri) {
			this.uri = uri;
			response = (HttpWebResponse)request.GetResponse();
		}

		internal ZHttpWebResponse(WebResponse response, Uri uri) {
			this.uri = uri;
			this.response = (HttpWebResponse)response;
		}

		/// <summary>
		/// Unknown (-1) for a gzip or deflate reply, whose header gives the packed size and not
		/// the length of the unpacked stream.
		/// </summary>
		override public	long ContentLength {
			get { return response.ContentEncoding == "gzip" || response.ContentEncoding == "deflate" ? -1 : response.ContentLength; }
		}
		
		override public	string ContentType {
			get { return response.ContentType; }
		}

		override public void Close() {
			response.Close();
		}

		/// <summary>
		/// The encoding tests are exact and case-sensitive, so a value such as "GZIP" or "gzip,
		/// deflate" falls through to the raw stream.
		/// </summary>
		override public Stream GetResponseStream() {
			if (response.ContentEncoding == "gzip") {
				return new GZipInputStream(response.GetResponseStream() );
			} else if (response.ContentEncoding == "deflate") {
				return new InflaterInputStream(response.GetResponseStream() );
			} else {
				return response.GetResponseStream();
			}
		}

		override public Uri ResponseUri {
			get { return uri; }
		}
		
		override public WebHeaderCollection Headers {
			get { return response.Headers; }
		}
	}

	class ZHttpWebRequestCreate : IWebRequestCreate {
		public	WebRequest	Create(Uri uri) {
			return new ZHttpWebRequest(uri);
		}
	}

	public class ZHttpProtocol {
		/// <summary>
		/// Returns false when the prefix is already registered, in which case the earlier creator
		/// stays in effect.
		/// </summary>
		public static bool Register() {
			return WebRequest.RegisterPrefix("zhttp", new ZHttpWebRequestCreate() );
		}
	}
}
