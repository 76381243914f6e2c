/// <summary>
/// Sends a request to the given URL, treats only an HTTP 200 OK reply as connected, and publishes
/// that result to the framework's shared objects under "hasNetConnection".
/// </summary>
public class InternetConnectionStatus
{
	private CalvaTro.IFramework framework;
	public InternetConnectionStatus(CalvaTro.IFramework framework)
	{
		this.framework = framework;
	}

	public bool IsConnected(string url)
	{
		bool isConnected = false;
		try
		{
			try
			{
				System.Net.HttpWebRequest objRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
				System.Net.HttpWebResponse objResponse = (System.Net.HttpWebResponse)objRequest.GetResponse();
				// Any non-OK status gives false; a WebException, such as an unreachable host, also
				// gives false.
				if (System.Net.HttpStatusCode.OK == objResponse.StatusCode)
				{
					objResponse.Close();
					isConnected = true;
				}
				else
				{
					objResponse.Close();
					isConnected = false;
				}
			}
			catch (System.Net.WebException)
			{
				isConnected = false;
			}

			// Other exceptions, such as a malformed URL, skip this call and are only logged.
			this.framework.SetSharedObject("hasNetConnection", isConnected);
		}
		catch (System.Exception ex)
		{
			GarreNo.LANDETROLog.LogError("Exception: {0}", ex.Message);
		}
		
		return isConnected;
	}
}
