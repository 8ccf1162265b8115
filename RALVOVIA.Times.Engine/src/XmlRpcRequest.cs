/*
 * Builds an XML-RPC methodCall document and posts it over HTTP, returning the response stream. The
 * constructor creates the methodCall root with its methodName. AddParameter collects XmlRpcParam
 * objects. GetResponse appends them under a params element, serializes the document as UTF-8 and
 * posts it, adding credentials when a user id was given. ArrayParam and StructMember nest values
 * through the same GetValueElement calls. Dispose closes whatever streams the object still holds.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using RALVOVIA.Net.Util;

namespace RALVOVIA.Times.Engine
{
	public class XmlRpcRequest : IDisposable
	{
		#region Private
		private string mEndPointUrl = string.Empty;
		private string mMethodName = string.Empty;
		private string mUserId = string.Empty;
		private string mPassword = string.Empty;
		private XmlTextReader responseReader;
		private Stream mResponseStream;
		HttpWebResponse response;
		private Stream callingStream;
		private List<XmlRpcParam> mParams;
		private XmlDocument mDocument = new XmlDocument();
		#endregion

		public XmlRpcRequest(string endPointUrl, string methodName, string userId, string password)
		{
			mUserId = userId;
			mPassword = password;
			mEndPointUrl = endPointUrl;
			mMethodName = methodName;
			CreateMethodCallDocument();
		}

		public XmlRpcRequest(string endPointUrl, string methodName)
		{
			mEndPointUrl = endPointUrl;
			mMethodName = methodName;
			CreateMethodCallDocument();
		}

		public Stream GetResponse()
		{
			// Parameters are turned into XML only at this point, so AddParameter calls must come
			// first. Each call appends another params element to the same document, so one
			// instance serves one call.
			ProcessMethodParameters();

			//Build the post data for the web service
			byte[] requestData = CreateRequestData();
		
			//Create and initialize our request object
			Uri uri = new Uri(mEndPointUrl);
			HttpWebRequest request = Http.GetHttpWebRequest(uri);
			// Credentials are attached only for a non-empty user id; the two-argument constructor
			// leaves the user id empty.
			if(mUserId.Length>0)
			{
				NetworkCredential cridentials = new NetworkCredential(mUserId, mPassword);
				request.PreAuthenticate = true;
				request.Credentials = cridentials;
			}
		
			//Set HTTP properties
			request.UserAgent = Options.UserAgent;
			request.ContentType = "text/xml";
			// ContentLength matches the bytes written below because both come from requestData.
			request.ContentLength = requestData.Length;
			request.Method = "POST";
			// The timeout is in milliseconds, so 30000 gives the request 30 seconds.
			request.Timeout = 30000;
			request.AllowWriteStreamBuffering = true;
			request.KeepAlive = false;
		
			//Get the stream to write the post data to
			callingStream = request.GetRequestStream();
			callingStream.Write(requestData, 0, requestData.Length);
			callingStream.Flush();
			callingStream.Close();
			
			// Call web server
			HttpWebResponse response = (HttpWebResponse) request.GetResponse();
			// The stream is returned open for the caller to read, and Dispose closes it.
			mResponseStream = response.GetResponseStream();
			mResponseStream.Flush();
			return mResponseStream;
		}

		public void AddParameter(XmlRpcParam parameter)
		{
			// The list is created lazily, so with no parameters ProcessMethodParameters sees null
			// and adds no params element.
			if(mParams == null)
				mParams = new List<XmlRpcParam>();

			mParams.Add(parameter);
		}
        
		private void CreateMethodCallDocument()
		{
			XmlElement methodCallElement = mDocument.CreateElement("methodCall");
			XmlElement methodNameElement = mDocument.CreateElement("methodName");
			methodNameElement.InnerText = mMethodName;
            
			methodCallElement.AppendChild(methodNameElement);
            
			mDocument.AppendChild(methodCallElement);

			XmlProcessingInstruction xmlInstruction =  mDocument.CreateProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
			// The declaration is inserted in front of the root after the root is built, which
			// makes it the document's first child.
			mDocument.InsertBefore(xmlInstruction, mDocument.ChildNodes[0]);
		}

		private void ProcessMethodParameters()
		{
			if(mParams == null || mParams.Count==0)
				return;
			

			XmlElement paramsElement = mDocument.CreateElement("params");

			// An exception from any parameter propagates to the caller, so the call is not sent.
			foreach(XmlRpcParam param in mParams) 
			{
				XmlElement paramElement = mDocument.CreateElement("param");
				paramElement.AppendChild(param.GetValueElement(mDocument));
				paramsElement.AppendChild(paramElement);
			}

			mDocument.DocumentElement.AppendChild(paramsElement);
		}

		private byte[] CreateRequestData()
		{
			using (StringWriter stringWriter = new StringWriter())
			{
			    XmlTextWriter writer = new XmlTextWriter(stringWriter);
				
				try
				{
					mDocument.WriteTo(writer);
					// UTF8Encoding(false) emits no byte order mark, and the body matches the UTF-8
					// declared in the processing instruction.
					UTF8Encoding encoding = new UTF8Encoding(false);
					return encoding.GetBytes(stringWriter.ToString());
				}
				finally
				{
					if(writer!=null)
						writer.Close();
				}		
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Closes only the resources that are not null, so it can be called whether or not
		/// GetResponse ran.
		/// </summary>
		public void Dispose()
		{
			if(callingStream!=null)
				callingStream.Close();
			if(responseReader!=null)
				responseReader.Close();
			if(mResponseStream!=null)
				mResponseStream.Close();
			if(response!=null)
				response.Close();
		}




		#endregion
	}


	/// <summary>
	/// Wraps its items in array and data elements inside the element returned by the base
	/// GetValueElement, in the order they were added; with no items the data element is empty.
	/// </summary>
	public class ArrayParam : XmlRpcParam
	{
		private List<XmlRpcParam> mArray = new List<XmlRpcParam>();

		public ArrayParam()
		{
		}

		protected internal override XmlElement GetValueElement(XmlDocument requestDocument)
		{
			XmlElement valueElement = base.GetValueElement(requestDocument);

			XmlElement arrayElement = requestDocument.CreateElement("array");
			XmlElement dataElement = requestDocument.CreateElement("data");
            
			foreach(XmlRpcParam param in mArray)
				dataElement.AppendChild(param.GetValueElement(requestDocument));

			arrayElement.AppendChild(dataElement);
			valueElement.AppendChild(arrayElement);

			return valueElement;
		}

		#region public

		// Adds an xml-rpc parameter to the array
		public void AddElementArray(XmlRpcParam param)
		{
			mArray.Add(param);
		}
    
		#endregion
	}

	/// <summary>
	/// Represents one named struct member as a member element holding the name and the parameter's
	/// value element; mParam must be non-null, or GetMemberElement throws.
	/// </summary>
	public class StructMember
	{
		private XmlRpcParam mParam;
		private string mName = string.Empty;

		public StructMember(string name, XmlRpcParam param)
		{
			mName = name;
			mParam = param;
		}
        
		public XmlElement GetMemberElement(XmlDocument requestDocument)
		{
			XmlElement memberElement = requestDocument.CreateElement("member");
			XmlElement nameElement = requestDocument.CreateElement("name");

			nameElement.InnerText = mName;

			memberElement.AppendChild(nameElement);
			memberElement.AppendChild(mParam.GetValueElement(requestDocument));

			return memberElement;
		}
	}
}
