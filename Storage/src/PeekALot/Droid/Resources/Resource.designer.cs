// The resource ids that the code reads, as Debian's aapt assigns them to the files under
// Resources/ (drawable/icon, layout/tabbar, layout/toolbar, style/MainTheme).
namespace PeekALot.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }
    }
}
