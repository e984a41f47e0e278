/*
 * Downloads a URL to a file with HttpWebRequest. Completion is handled in a thread-pool callback,
 * so ProgressEvent, CompleteEvent and FailureEvent run on that background thread, not Unity's main
 * thread, and callers must marshal back themselves. StopDownload only sets a flag that the read
 * loop checks between chunks.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Threading;

public class WebResourceDownloader {
	public Action<int, int> ProgressEvent;
	public Action CompleteEvent;
	public Action FailureEvent;
	private string urlToUse;
	private string pathToSave;
    private bool canceled = false;
	private ManualResetEvent downloadBreakoutEvent = new ManualResetEvent (false);

	public void StartDownload(string urlToUse, string pathToSave)
    {
        this.urlToUse = urlToUse;
        this.pathToSave = pathToSave;
        this.Download();
	}

    public void StopDownload()
    {
        this.canceled = true;
    }

    private void Download()
    {
        // The cancel flag is reset so that a StopDownload left over from an earlier run cannot
        // abort this one.
        this.canceled = false;
        HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(urlToUse);
        myHttpWebRequest.BeginGetResponse(new AsyncCallback(DownloadCallback), myHttpWebRequest);
    }

    private void DownloadCallback(IAsyncResult result)
    {
        HttpWebRequest request = (HttpWebRequest)result.AsyncState;

        HttpWebResponse response;
        try
        {
            response = (HttpWebResponse)request.EndGetResponse(result);
        }
        catch (WebException e)
        {
            Debug.Log(e.Message);
            // An HTTP error status arrives as a WebException carrying the response, so the status
            // check below treats it like any other reply.
            response = (HttpWebResponse)e.Response;
        }

        try
        {
            // 206 PartialContent is accepted too; any other status becomes a ProtocolError
            // exception, caught below and reported as a failure.
            if (response.StatusCode == HttpStatusCode.OK ||
                response.StatusCode == HttpStatusCode.PartialContent)
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (var fileStream = System.IO.File.Create(pathToSave))
                    {
                        int bufferSize = 4096;
                        Byte[] buffer = new Byte[bufferSize];
                        int totalSizeRead = 0;
                        int sizeRead = responseStream.Read(buffer, 0, bufferSize);
                        while (sizeRead > 0)
                        {
                            fileStream.Write(buffer, 0, sizeRead);

                            totalSizeRead += sizeRead;

                            if (ProgressEvent != null)
                            {
                                // ContentLength is -1 when the server sends no length, so the
                                // total passed on can be -1. For a 10000-byte file where each read
                                // fills the 4096-byte buffer, progress reports 4096, 8192 and then
                                // 10000.
                                ProgressEvent(totalSizeRead, (int)response.ContentLength);
                            }

                            sizeRead = responseStream.Read(buffer, 0, bufferSize);
                            // The flag is checked after a chunk is written and the next one read;
                            // the abort and throw send the run to the failure path and leave the
                            // partly written file on disk.
                            if (this.canceled)
                            {
                                request.Abort();
                                throw new WebException("The download was canceled.", WebExceptionStatus.RequestCanceled);
                            }
                        }
                    }
                }
                
            }
            else
            {
                using (response)
                {
                    throw new WebException(response.StatusDescription, WebExceptionStatus.ProtocolError);
                }
            }

            // This is reached only if no exception was thrown, and an exception thrown by a
            // CompleteEvent handler is itself caught below and raises FailureEvent.
            if (CompleteEvent != null)
            {
                CompleteEvent();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            if (FailureEvent != null)
            {
                FailureEvent();
            }
        }
    }
}
