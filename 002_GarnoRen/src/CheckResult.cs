namespace GarnoRen
{
    /// <summary>
    /// Outcome of InternetConnection.IsUrlAccessible.
    /// </summary>
    public enum CheckResult { OK, No_Internet, Redirected, Url_not_accessible, Timeout, Url_Connect_error, Url_not_found }
}
