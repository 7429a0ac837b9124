// Plain stand-in for Awesome.Iiko.ViewSession, the maker's WPF view session: not served, and WPF doesn't run here.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
