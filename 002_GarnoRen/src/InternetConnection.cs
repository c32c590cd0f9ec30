/*
 * Checks network and web-address reachability and reports the outcome to the user. WifiIsAvailable
 * and IsNetworkAvailable look at local adapters and their IPv4 byte counters. IsUrlAccessible can
 * run IsNetworkAvailable first, then sends a GET through the shared Program.NetClient and maps the
 * HTTP status or exception to a CheckResult. ReportPageAvailability calls IsUrlAccessible with a
 * 6000 ms limit and turns the result into a coloured Note shown at a given screen point.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using QuaneLio;

namespace GarnoRen;

public static class InternetConnection {

    private static HttpClientHandler handler = new HttpClientHandler();
    
    /// <summary>
    /// Checks for Wifi availibility.
    /// </summary>
    /// <param name="p_silent">When false, errors are shown to the user</param>
    /// <returns></returns>
    public static bool WifiIsAvailable(bool p_silent) {
        bool result = false;
        // Any exception leaves the result false and shows an InfoBox only when p_silent is false.
        try {
            if (NetworkInterface.GetIsNetworkAvailable()) {
                // The loop stops at the first Wi-Fi interface that is up and has moved traffic; if
                // none matches, the result stays false.
                foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces()) {
                    if (networkInterface.OperationalStatus == OperationalStatus.Up 
                     && networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) {
                        IPv4InterfaceStatistics statistics = networkInterface.GetIPv4Statistics();
                        // One nonzero counter is enough here, while IsNetworkAvailable needs both
                        // counters above zero.
                        if (statistics.BytesReceived > 0 || statistics.BytesSent > 0) {
                            result = true;
                            break;
                        }
                    }
                }
            } else {
                result = false;
            }
        } catch (Exception e) {
            if (!p_silent)
                InfoBox.Display("Could not check Internet connection: " + e.Message + " (in56)");
        }
        return result;
    }
    /// <summary>
    /// Returns true when any adapter is up, is neither a tunnel nor loopback, has no "virtual" in
    /// its name or description (checked after ToLower), and has both received and sent bytes. For
    /// example, an up Ethernet adapter with 5000 bytes received and 0 sent does not count.
    /// </summary>
    public static bool IsNetworkAvailable()
    {
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

       var activeConnection= NetworkInterface.GetAllNetworkInterfaces()
            .Where(face => face.OperationalStatus == OperationalStatus.Up // Interface must be active
                           && face.NetworkInterfaceType != NetworkInterfaceType.Tunnel // No tunnels
                           && face.NetworkInterfaceType != NetworkInterfaceType.Loopback // No loopback
                           && !face.Name.ToLower().Contains("virtual") // Exclude virtual adapters
                           && !face.Description.ToLower().Contains("virtual")) // Exclude virtual adapters
            .Select(face => face.GetIPv4Statistics()) // get statistics
            .Any(statistics => statistics.BytesReceived > 0 && statistics.BytesSent > 0); // must have done some IO

       return activeConnection;
    }

    /// <summary>
    /// Checks for connection and the availability of a web address
    /// </summary>
    /// <param name="p_url"></param>
    /// <param name="p_timeout"></param>
    /// <param name="p_checkNetwork"></param>
    /// <returns></returns>
    public static (CheckResult, HttpStatusCode, string) IsUrlAccessible(ref string p_url, int p_timeout, bool p_checkNetwork) {
        CheckResult result = CheckResult.OK;
        HttpStatusCode resultStatusCode = HttpStatusCode.OK;
        // resultUrl stays empty when the request throws, so error results carry an empty string
        // rather than p_url.
        string resultUrl = "";
        // When the check is requested and fails, no GET is sent, and the tuple is No_Internet,
        // NoContent and the unchanged p_url.
        if (p_checkNetwork) {
            if (!IsNetworkAvailable()) {
                result = CheckResult.No_Internet;
                resultStatusCode = HttpStatusCode.NoContent;
                return (result, resultStatusCode, p_url);
            }
        }
        try {
            Task<HttpResponseMessage> responseTask = Program.NetClient.GetAsync(p_url);
           // Waiting blocks the calling thread until the response arrives or p_timeout ms pass;
           // failures surface wrapped in an AggregateException, which only the general catch
           // handles, giving Url_Connect_error.
           if (!responseTask.Wait(p_timeout)) throw new TimeoutException();
           // Reading Result does not block here, because Wait has already returned true.
           resultStatusCode = responseTask.Result.StatusCode;
            // The URL comes from the request message attached to the response, and
            // ReportPageAvailability compares it with the address it asked for.
            resultUrl = responseTask.Result.RequestMessage.RequestUri.ToString();
            switch (resultStatusCode)
            {
                case HttpStatusCode.OK:
                    result = CheckResult.OK;
                    break;
                case HttpStatusCode.Found:
                case (HttpStatusCode)308:
                    result = CheckResult.Redirected;
                    break;
                // Status 429 (too many requests) counts as not accessible, like the 4xx codes
                // below.
                case (HttpStatusCode)429:
                    result = CheckResult.Url_not_accessible;
                    break;
                case HttpStatusCode.RequestTimeout:
                    result = CheckResult.Timeout;
                    break;
                // A 401 or 403 means the server answered, so the address still counts as
                // reachable.
                case HttpStatusCode.Forbidden:
                case HttpStatusCode.Unauthorized:
                    result = CheckResult.OK;
                    break;
                case HttpStatusCode.NotFound:
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.NotImplemented:
                    result = CheckResult.Url_not_accessible;
                    break;
                // Server errors (5xx) count as not accessible, every other status not listed as OK.
                default:
                    // Example: 503 gives Url_not_accessible, while 204 or 301 (not listed above)
                    // gives OK.
                    result = (int)resultStatusCode >= 500 ? CheckResult.Url_not_accessible : CheckResult.OK;
                    break;
            }
        } catch (HttpRequestException) {
            result = CheckResult.Url_not_accessible;
        } catch (SocketException) {
            result = CheckResult.Url_not_accessible;
        } catch (TimeoutException) {
            result = CheckResult.Timeout;
        } catch (Exception) {
            result = CheckResult.Url_Connect_error;
        }
        return (result, resultStatusCode, resultUrl);
    }

    /// <summary>
    /// Blocks the calling thread for up to 6000 ms for the request, after the adapter check when
    /// p_checkConnection is true.
    /// </summary>
    public static void ReportPageAvailability(string p_url, Point p_showpoint, bool p_checkConnection) {
        Point loc = p_showpoint;
        Font fNot = new Font("Arial", 10, FontStyle.Regular);
        string url = p_url;
        string resultUrl = p_url;
        CheckResult status = CheckResult.OK;
        (status, _, resultUrl) = InternetConnection.IsUrlAccessible(ref url, 6000, p_checkConnection);
        // Error results end here with a 4000 ms orange note, so the switch below handles the
        // remaining outcomes.
        if (status == CheckResult.Url_Connect_error || status == CheckResult.Url_not_accessible || status == CheckResult.Url_not_found) {
            Note.Display($"The webserver reported an error for this webpage", 4000, loc, Note.ColorOrange);
            return;
        }
        switch (status) {
            case CheckResult.OK:    // Page is accessible
                Note.Display("Page is accessible", 2000, loc, Color.PaleGreen);
                break;
            case CheckResult.No_Internet:
                Note.Display("No Internet connection", 2000, loc, Note.ColorYellow);
                break;
            case CheckResult.Redirected:
                // url still equals p_url, because IsUrlAccessible does not assign it, so the note
                // lists both addresses only when they differ.
                if (resultUrl != url) {
                    Note.Display($"Page was redirected from\n{url}\nto\n{resultUrl}", 2000, loc, Note.ColorInfo);
                } else {
                    Note.Display($"Page was redirected", 2000, loc, Note.ColorYellow);
                }
                break;
            case CheckResult.Timeout:
                Note.Display("Request for page timed out ", 3000, loc, Note.ColorYellow);
                break;
            case CheckResult.Url_not_accessible:
            case CheckResult.Url_Connect_error:
                Note.Display($"Page is not accessible  ({status.ToString()})", 3000, loc, Note.ColorOrange);
                break;
            default:
                Note.Display($"Unknown check result", 3000, loc, Note.ColorOrange);
                break;
        }
    }
}
