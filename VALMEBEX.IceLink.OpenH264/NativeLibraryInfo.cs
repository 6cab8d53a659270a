/*
 * Plain settable string properties for one native library; any left unset stay null, with no
 * checks.
 */
namespace VALMEBEX.IceLink.OpenH264
{
    class NativeLibraryInfo
    {

        public string DownloadURL { get; set; }

        public string LoadLibraryName { get; set; }

        public string LibraryName { get; set; }

        public string[] OldLibraryNames { get; set; }
    }

}
