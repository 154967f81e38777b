using System.Net;
using System.IO;
using System;

/// <summary>
/// Web request state.
/// </summary>
public abstract class WebRequestState
{
	// Class varibles
	public int bytesRead;
	public long totalBytes;
	public double progIncrement;
	
	public Stream streamResponse;
	public byte[] bufferRead;

	// extra varibles currently required
	public Uri fileURI;
	public string FTPMethod;
	public DateTime transferStart;

	// private varibles
	private WebRequest _request;
	private WebResponse _response;

	// Class constructor

	public WebRequestState(int buffSize)
	{
		bytesRead=0;
		bufferRead = new byte[buffSize];
		streamResponse = null;

	}

	// virtual properties for either HTTP or FTP 

	public virtual WebRequest request {
		// Base getters always return null; only subclasses return what was stored.
		get { return null; }
		set { _request = value; }
	}

	public virtual WebResponse response {
		get { return null; }
		set { _response = value; }
	}

}  // end State class


/// <summary>
/// Http web request state.
/// </summary>
public class HttpWebRequestState : WebRequestState	// start State Class HTTP
{
	// private varibles to store HttpWebbRequest Objects
	private HttpWebRequest _request;
	private HttpWebResponse _response;

	// class constructor
	public HttpWebRequestState(int buffSize) : base(buffSize)
	{

	}

	public override WebRequest request {
		get { return _request; }
		// The cast throws if the request is not an HttpWebRequest.
		set { _request = (HttpWebRequest)value; }
	}

	public override WebResponse response {
		get { return _response; }
		set { _response = (HttpWebResponse)value; }
	}
} // end State class HTTP

/// <summary>
/// Ftp web request state.
/// </summary>
public class FtpWebRequestState : WebRequestState
{
	// private varibles
	private FtpWebRequest _request;
	private FtpWebResponse _response;

	// Class constructor

	public FtpWebRequestState(int buffSize) : base(buffSize)
	{

	}

	public override WebRequest request {
		get { return _request; }
		// The cast throws for non-FTP requests.
		set { _request = (FtpWebRequest)value; }
	}

	public override WebResponse response {
		get { return _response; }
		set { _response = (FtpWebResponse)value; }
	}
} // end State class FTP
