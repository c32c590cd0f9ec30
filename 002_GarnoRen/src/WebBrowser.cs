/*
 * A plain holder for a browser's id, name and file path. The empty constructor allows setting the
 * properties one by one after the object is created.
 */
namespace GarnoRen
{
    /// <summary>
    /// One row of the browsers table.
    /// </summary>
    public class WebBrowser
    {
        public int BrowserId { get; set; }
        public string BrowserName { get; set; }
        public string FilePath { get; set; }

        public WebBrowser() { }

        public WebBrowser(int p_browserId, string p_browserName, string p_filePath)
        {
            BrowserId = p_browserId;
            BrowserName = p_browserName;
            FilePath = p_filePath;
        }
    }
}
