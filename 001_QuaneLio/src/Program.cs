/*
 * Holds one shared static QuaneLioProperties instance, created during type initialization.
 */
namespace QuaneLio
{
    class Program
    {
        public static QuaneLioProperties MasterRoControl = new QuaneLioProperties();
    }
}
