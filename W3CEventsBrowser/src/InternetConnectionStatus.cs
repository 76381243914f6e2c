/*
 * Probes a URL with an HTTP request and counts only a 200 reply as connected. The private check
 * stores each result on the framework as "hasNetConnection", and the public method returns it.
 */
using GarreNo;
using System;
using System.Net;

public class InternetConnectionStatus
{
    private CalvaTro.IFramework framework;

    public InternetConnectionStatus(CalvaTro.IFramework framework)
    {
        this.framework = framework;
    }

    private bool IsConnectedToInternet(string url)
    {
        bool ret = false;
        try
        {
            try
            {
                var myRequest = (HttpWebRequest)WebRequest.Create(url);
                // GetResponse throws WebException for error statuses such as 404, so those reach
                // the catch below, not the else branch.
                var response = (HttpWebResponse)myRequest.GetResponse();
                if (HttpStatusCode.OK == response.StatusCode)
                {
                    response.Close();
                    ret = true;
                }
                else
                {
                    response.Close();
                    ret = false;
                }
            }
            catch (WebException)
            {
                // Unreachable hosts, time-outs and error statuses all count as not connected.
                ret = false;
            }
            // Any other exception, such as a malformed URL, skips this store and returns false.
            framework.SetSharedObject("hasNetConnection", ret);
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception: {0}", ex.Message);
        }

        return ret;
    }

    public bool IsConnected(string url)
    {
        bool ret = false;
        try
        {
            // Every call makes a fresh request, so a recorded false is refreshed once the
            // connection returns.
            if (IsConnectedToInternet(url))
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
        }
        catch (Exception ex)
        {
            LANDETROLog.LogError("Exception: {0}", ex.Message);
        }

        return ret;
    }
}
