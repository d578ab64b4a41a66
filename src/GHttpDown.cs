/*
 * Downloads one URL to one local file with WebClient and exposes progress and outcome through
 * public fields for a caller to poll. Construction starts the asynchronous transfer at once.
 * Progress events update down_size and max_size. Completion either sets finishDown or starts the
 * transfer again, and after ten counted failures it sets YiChang.
 */
using System;
using System.Net;
using System.Threading;

public class GHttpDown
{
    string url;
    string savePath;

    WebClient webClient;

    public bool finishDown = false;
    public bool YiChang = false;

    public long down_size;
    public long max_size;

    /// <summary>
    /// Counts failed starts and failed completions together and is never reset, so ten failures in
    /// total end the retries.
    /// </summary>
    private int errorCount;

    public GHttpDown(string _url, string _savePath)
    {
        url = _url;
        savePath = _savePath;

        initWebClient(url, savePath);
    }

    private void initWebClient(string url, string savePath)
    {
        try
        {
            webClient = new WebClient();
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
            webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
            // Returns at once; the progress and completion handlers run later when WebClient
            // raises its events.
            webClient.DownloadFileAsync(new Uri(url), savePath);
        }
        catch
        {            
            UnityEngine.Debug.Log("2222");
            // Waits 100 ms and retries by recursion, so at most ten nested attempts are made.
            Thread.Sleep(100);
            errorCount++;
            if (errorCount >= 10)
            {
                UnityEngine.Debug.Log("1111");
                YiChang = true;
                webClient.Dispose();
            }
            else
            {
                initWebClient(url, savePath);
            }
        }
    }
    void webClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        // A total of -1 means the server sent no length: only an error marks such a download broken.
        if(e.Error != null || max_size == 0 || (max_size > 0 && down_size != max_size))
        {
            errorCount++;
            if (errorCount >= 10)
            {
                UnityEngine.Debug.Log("url" + url);
                UnityEngine.Debug.Log("savePath" + savePath);
                YiChang = true;
                webClient.Dispose();
            }
            else
            {
                initWebClient(url, savePath);
            }
        }
        else
        {
            finishDown = true;
            webClient.Dispose();
        }       
    }

    void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        // Overwritten on every event, so these fields hold the latest attempt only.
        down_size = e.BytesReceived;
        max_size = e.TotalBytesToReceive;
    }
}
