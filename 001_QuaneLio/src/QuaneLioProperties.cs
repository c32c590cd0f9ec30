namespace QuaneLio
{
    /// <summary>
    /// Shared properties of the QuaneLio controls; Program.MasterRoControl holds the one instance.
    /// </summary>
    public class QuaneLioProperties
    {
    }
}
