/*
 * Sends HTTP requests one at a time through BestHTTP from a first-in-first-out queue held by a
 * lazily created singleton. Add queues a request, optionally near the front, and starts sending
 * when idle. StartSend builds the HTTP request from the queue head, which stays in the list until
 * OnRequestFinished removes it. OnRequestFinished then routes the outcome to success, code-error
 * or failure callbacks and calls Next for the following request. Manager-level hooks are shared
 * across all requests, while each request's own callbacks receive only its result.
 */
using BestHTTP;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using RALNOZA.Manager.Net;

/// <summary>
/// 服务器请求Client
/// </summary>
public class QCNetManager
{
	/// <summary>
	/// Pending requests; entry 0 is the one being sent until its finish callback removes it.
	/// </summary>
	private List<QCNetRequest> reqList = new List<QCNetRequest>();
	/// <summary>
	/// APIs whose request and response logs are skipped, filled by IgnoreApiLogs.
	/// </summary>
	private List<string> apiIgnoreLogsList = new List<string>();

	#region Action
	public Action<HTTPRequest, QCNetRequest> SetHead;//Add:设置请求头
	public Action<QCNetRequest> RequestBefore;
	public Action<QCNetRequest> OnRequestStarting;//OnRequestStarting:开始请求
	public Action<QCNetRequest, string> OnRequestError;//OnRequestError:请求发生错误
	/// <summary>
	/// Called instead of the request's own callbacks when a 2xx reply carries a non-zero code.
	/// </summary>
	public Action<QCNetRequest, QCResultVO, string> ResponseCodeError;//ResponseCodeError:服务器返回Code错误
	#endregion

	#region Const
	/// <summary>
	/// Body code that marks success; any other code goes to ResponseCodeError.
	/// </summary>
	public const int ERROR_0000 = 0;
	public const string PARSE_ERROR_EVENT = "parse_error_event";
	#endregion

	/// <summary>
	/// True from StartSend until Next finds the queue empty or Abort runs; Add only starts sending
	/// while this is false.
	/// </summary>
	public bool isRunning
	{
		get
		{
			return _isRunning;
		}
		set
		{
			_isRunning = value;
		}
	}

	/// <summary>
	/// The BestHTTP request in flight. Abort clears it, and OnRequestFinished compares against it
	/// to detect a new send made from a callback.
	/// </summary>
	private HTTPRequest cureentRequest = null;//当前请求

	private bool _isRunning = false;//是否正在尝试请求

	private static QCNetManager _instance = null;

	public static QCNetManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new QCNetManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Resets hooks and lists and drops the singleton, so the next instance access builds a fresh
	/// manager.
	/// </summary>
	public void Dispose()
	{
		_isRunning = false;
		_instance = null;

		SetHead = null;
		RequestBefore = null;
		OnRequestStarting = null;
		OnRequestError = null;
		reqList.Clear();
		apiIgnoreLogsList.Clear();
	}

	/// <summary>
	/// 添加url请求
	/// </summary>
	/// <param name="req">Req.</param>
	public void Add(QCNetRequest req)
	{
		Add(req, false);
	}

	/// <summary>
	/// 添加url请求
	/// </summary>
	/// <param name="req">Req.</param>
	public void Add(QCNetRequest req, bool isHighPriority)
	{
		if (req == null) { return; }
		if (isHighPriority)
		{
			// Goes behind the request in flight, which stays at entry 0 until its finish callback;
			// added before the send (e.g. from RequestBefore), it goes first.
			reqList.Insert(cureentRequest != null && cureentRequest.State <= HTTPRequestStates.Processing && reqList.Count > 0 ? 1 : 0, req);
		}
		else
		{
			reqList.Add(req);
		}
		//如果当前是空闲状态，就开始发送
		if (!isRunning)
		{
			// Idle means nothing is in flight, so the new request is sent at once; otherwise Next
			// picks it up later.
			StartSend();
		}
	}

	/// <summary>
	/// 开始发送下一个请求
	/// </summary>
	public void StartSend()
	{
		// Expects a non-empty queue; Add and Next only call it then.
		isRunning = true;
		if (RequestBefore != null)
		{
			// Runs before the head is read, so this hook can still insert a high-priority request
			// that is sent first.
			RequestBefore(reqList[0]);
		}
		QCNetRequest curReq = reqList[0];
		// A request with no server fails at once: both error callbacks run, it is dropped, and the
		// queue moves on without any HTTP call.
		if (curReq.server == null)
		{
			OnRequestError?.Invoke(curReq, "Server not found");
			curReq.OnRequestError?.Invoke(curReq, "Server not found");
			RemoveCurrentRequest();
			Next();
			return;
		}
		OnRequestStarting?.Invoke(curReq);

		this.cureentRequest = CreatNetRequest(curReq);
		// Connect timeout is 15 s; the total timeout is 15 s, or 300 s for uploads.
		this.cureentRequest.ConnectTimeout = TimeSpan.FromSeconds(15);
		this.cureentRequest.Timeout = (curReq as QCNetUploadRequest) == null ? TimeSpan.FromSeconds(15) : TimeSpan.FromSeconds(300);
		this.cureentRequest.DisableCache = true;
		this.cureentRequest.Send();
		if(!apiIgnoreLogsList.Contains(curReq.api))Debug.Log(string.Format(LOG_FORMAT, "StartSend", "Request", string.Format("{0}:{1}", cureentRequest.MethodType, cureentRequest.Uri), JsonConvert.SerializeObject(curReq.data, Formatting.Indented)));
	}

	/// <summary>
	/// 创建Request
	/// </summary>
	private HTTPRequest CreatNetRequest(QCNetRequest netRequest)
	{
		// The Uri is built first so SetHead can see the request; GET replaces it once the query
		// string is known.
		string path = netRequest.apiUrl;

		var curRequest = new HTTPRequest(new Uri(path), netRequest.httpMethods, new OnRequestFinishedDelegate(OnRequestFinished));
		if (this.SetHead != null)
		{
			this.SetHead(curRequest, netRequest);
		}

		if (Debug.isDebugBuild)
		{
			curRequest.OnUploadProgress += (HTTPRequest request, long uploaded, long length) =>
			{
			};

			curRequest.OnProgress += (HTTPRequest request, long downloaded, long length) =>
			{
			};
		}

		switch (netRequest.httpMethods)
		{
			case HTTPMethods.Get:
                //当前请求的参数拼接  传入当时对应的收集参数方法
                netRequest.SetGetData?.Invoke(netRequest);
                // SetGetData runs first so the collected parameters land in the query: with apiUrl
                // P, if GetRequestData returns a=1, the Uri becomes P?a=1.
                path += "?" + netRequest.GetRequestData();
				curRequest.Uri = new Uri(path);
				break;
			case HTTPMethods.Post:
				// Uploads go as a multipart form with moduleName, url and the file bytes, and
				// report progress through HandleUploadProgress.
				if (netRequest is QCNetUploadRequest)
				{
					var netFileUploadRequest = netRequest as QCNetUploadRequest;
					curRequest.OnUploadProgress = HandleUploadProgress;

					curRequest.AddField("moduleName", netFileUploadRequest.moduleName);
					curRequest.AddField("url", netFileUploadRequest.filePath);
					curRequest.AddBinaryData(netFileUploadRequest.fieldName, netFileUploadRequest.content, netFileUploadRequest.fileNameWithExtension, netFileUploadRequest.mimeType);
				}
				else
				{
					// Other POSTs send the data object as a UTF-8 JSON body; methods other than
					// GET and POST get no query string or body here.
					curRequest.SetHeader("Content-type", "application/json;charset=utf-8");
					string data = JsonConvert.SerializeObject(netRequest.data);

                    curRequest.RawData = Encoding.UTF8.GetBytes(data);
				}
				break;
		}
		// Tag links the BestHTTP request back to its queue entry for the finish and progress
		// callbacks.
		curRequest.Tag = netRequest;
		return curRequest;
	}

	void HandleUploadProgress(HTTPRequest request, long uploaded, long length)
	{
		// Converts bytes to a percentage: 512 of 2048 uploaded gives 25.
		var progress = (float)uploaded / length * 100;
		(request.Tag as QCNetRequest)?.OnUploadProgress?.Invoke(request.Tag as QCNetRequest, progress);
    }

    /// <summary>
    /// OnRequestFinished:HTTP请求完成
    /// </summary>
    public void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		// The head of the queue is removed when it is this request. One dropped by Abort is
		// recovered from Tag if the queue is empty; once newer requests are queued it reports
		// nothing, so a retry cannot bring its late reply back.
		bool isCurrent = reqList.Count > 0 && ReferenceEquals(reqList[0], request.Tag);
		if (!isCurrent && reqList.Count > 0) return;
		var curReq = isCurrent ? RemoveCurrentRequest() : null;
		if (curReq == null) curReq = request.Tag as QCNetRequest;

		try
		{
			// Each failure state logs and sends a fixed message to both the manager's and the
			// request's error callback.
			switch (request.State)
			{
				// The request finished with an error.
				case HTTPRequestStates.Error:
					Debug.LogError(string.Format(LOG_FORMAT, "OnRequestFinished", string.Format("{0}: 网络异常", request.State), string.Format("{0}:{1}", request.MethodType, request.Uri), request.Exception));
					OnRequestError?.Invoke(curReq, "网络异常");
					curReq.OnRequestError?.Invoke(curReq, "网络异常");

					break;

				// The request aborted, initiated by the user.
				case HTTPRequestStates.Aborted:
					Debug.LogError(string.Format(LOG_FORMAT, "OnRequestFinished", string.Format("{0}: 请求失败", request.State), string.Format("{0}:{1}", request.MethodType, request.Uri), request.Exception));
					OnRequestError?.Invoke(curReq, "请求失败");
					curReq.OnRequestError?.Invoke(curReq, "请求失败");

					break;

				// Ceonnecting to the server is timed out.
				case HTTPRequestStates.ConnectionTimedOut:
					Debug.LogError(string.Format(LOG_FORMAT, "OnRequestFinished", string.Format("{0}: 连接超时", request.State), string.Format("{0}:{1}", request.MethodType, request.Uri), request.Exception));
					OnRequestError?.Invoke(curReq, "连接超时");
					curReq.OnRequestError?.Invoke(curReq, "连接超时");

					break;

				// The request didn't finished in the given time.
				case HTTPRequestStates.TimedOut:
					Debug.LogError(string.Format(LOG_FORMAT, "OnRequestFinished", string.Format("{0}: 请求超时", request.State), string.Format("{0}:{1}", request.MethodType, request.Uri), request.Exception));
					OnRequestError?.Invoke(curReq, "请求超时");
					curReq.OnRequestError?.Invoke(curReq, "请求超时");

					break;

				// The request finished and a response was received.
				case HTTPRequestStates.Finished:
					// 1xx and 3xx replies throw, so the outer catch reports them as errors
					// carrying the exception message.
					if (IsInformationalResponse(response) || IsRedirectResponse(response))
					{
						throw new NotSupportedException("Not yet handled such responses.");
					}
					else
					{
						if (IsSuccessfulResponse(response))
						{
							if (!apiIgnoreLogsList.Contains(curReq.api)) Debug.Log(string.Format(LOG_FORMAT, "OnRequestFinished", string.Format("{0}: {1}", request.State, response.StatusCode), string.Format("{0}:{1}", request.MethodType, request.Uri), response.DataAsText));
							QCResultVO result = null;
							try
							{
								result = JsonConvert.DeserializeObject<QCResultVO>(response.DataAsText);
                                // The JSON body's status field is replaced by the HTTP status
                                // code.
                                result.status = response.StatusCode;
                            }
							catch (Exception ex)
							{
								Debug.LogError(string.Format(LOG_FORMAT, "OnRequestFinished", string.Format("Exception: {0}", ex.GetType()), string.Format("{0}:{1}", request.MethodType, request.Uri), ex.Message + "\n" + ex.StackTrace));
							}
							// Unparseable or null JSON ends as an error; the break leaves the
							// switch, and Next still runs below.
							if (result == null)
							{
								Debug.LogError(string.Format(LOG_FORMAT, "OnRequestFinished", "Invalid response data structure!", string.Format("{0}:{1}", request.MethodType, request.Uri), response.DataAsText));
								OnRequestError?.Invoke(curReq, "返回值错误");
								curReq.OnRequestError?.Invoke(curReq, "返回值错误");
								break;
							}
							if (result.code == ERROR_0000)
							{
								curReq.OnRequestCompleted?.Invoke(curReq, result, null);
							}
							else
							{
								// A non-zero body code reaches only the manager hook, not the
								// request's own callbacks.
								ResponseCodeError?.Invoke(curReq, result, string.Empty);
							}
						}
						else if (IsClientErrorResponse(response) || IsServerErrorResponse(response))
						{
							Debug.LogError(string.Format(LOG_FORMAT, "ErrorResponse", string.Format("{0}: {1}", request.State, response.StatusCode), string.Format("{0}:{1}", request.MethodType, request.Uri), response.Message));
							// 4xx and 5xx pass the response's status message to both error
							// callbacks.
							OnRequestError?.Invoke(curReq, response.Message);
							curReq.OnRequestError?.Invoke(curReq, response.Message);
						}
						else
						{
							// Status codes outside 100-599 also throw into the outer catch.
							throw new NotSupportedException(request?.Uri.ToString());
						}
					}
					break;
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(string.Format(LOG_FORMAT, "OnRequestFinished", string.Format("Unhandled Exception: {0}", ex.GetType()), string.Format("{0}:{1}", request.MethodType, request.Uri), ex.Message + "\n" + ex.StackTrace));
			OnRequestError?.Invoke(curReq, ex.Message);
			curReq.OnRequestError?.Invoke(curReq, ex.Message);
		}
		// Runs for every outcome, so one failed request never stalls the queue; skipped when a
		// callback above aborted the queue and already sent a new request.
		if (isCurrent && (cureentRequest == null || cureentRequest == request)) Next();
	}

	private QCNetRequest RemoveCurrentRequest()
	{
		if (reqList.Count > 0)
		{
			QCNetRequest request = reqList[0];
			reqList.RemoveAt(0);
			return request;
		}
		return null;

	}
	/// <summary>
	/// Continues with the new head, or clears isRunning so the next Add starts sending again.
	/// </summary>
	private void Next()
	{
		if (reqList.Count > 0)
		{
			StartSend();
		}
		else
		{
			isRunning = false;
		}
	}

	/// <summary>
	/// 忽略日志输出 输入的API不会打印log
	/// </summary>
	/// <param name="api"></param>
	public void IgnoreApiLogs(string api)
	{
		if (!apiIgnoreLogsList.Contains(api))
		{
			apiIgnoreLogsList.Add(api);
		}
	}


	private static string LOG_FORMAT
	{
		get
		{
			// Debug builds add slots {2} and {3} for the URL and payload; release builds keep only
			// the step {0} and status {1}, and string.Format ignores the extra arguments.
			return "<color=white>" + typeof(QCNetManager).Name + "</color>::<b>{0}</b>::{1}" + (Debug.isDebugBuild ? "\n{2}\n{3}" : "");
		}
	}

	/// <summary>
	/// 中止所有请求
	/// </summary>
	public void Abort()
	{
		// Aborting makes BestHTTP raise OnRequestFinished with the Aborted state. Because the
		// queue is then empty, that call reports through the request's Tag and does not call Next.
		if (cureentRequest != null)
		{
			cureentRequest.Abort();
			cureentRequest = null;
		}
		reqList.Clear();
		isRunning = false;
	}

	/// <summary>
	/// 中止请求
	/// </summary>
	public void Abort(string key)
	{
		// The in-flight request is matched on its URI's absolute path and queued ones on apiUrl;
		// only the first queued match is removed, and isRunning is left as it is.
		if (cureentRequest != null && cureentRequest.Uri.AbsolutePath == key)
		{
			cureentRequest.Abort();
			cureentRequest = null;
		}
		var removeRequest = reqList.Find((request) => request.apiUrl == key);
		if (removeRequest != null)
		{
			reqList.Remove(removeRequest);
		}
	}

	/// <summary>
	/// Status ranges are inclusive, so 199 counts as informational and 200 as successful.
	/// </summary>
	private static bool IsInformationalResponse(HTTPResponse response)
	{
		return 100 <= response.StatusCode && response.StatusCode <= 199;
	}

	private static bool IsSuccessfulResponse(HTTPResponse response)
	{
		return 200 <= response.StatusCode && response.StatusCode <= 299;
	}

	private static bool IsRedirectResponse(HTTPResponse response)
	{
		return 300 <= response.StatusCode && response.StatusCode <= 399;
	}

	private static bool IsClientErrorResponse(HTTPResponse response)
	{
		return 400 <= response.StatusCode && response.StatusCode <= 499;
	}

	private static bool IsServerErrorResponse(HTTPResponse response)
	{
		return 500 <= response.StatusCode && response.StatusCode <= 599;
	}
}
