/*
 * Checks a file name or a bare extension against a fixed list of allowed document and image types,
 * accepting HEIC only when allowHeic is set.
 */
using System.Linq;

namespace Member.NativeApp.Helpers
{
    public static class MediaHelper
    {
        static string[] formats = { "pdf", "xls", "xlsx", "doc", "docx", "jpg", "jpeg", "tiff", "tif", "heic" };
        static string[] noheicformats = { "pdf", "xls", "xlsx", "doc", "docx", "jpg", "jpeg", "tiff", "tif" };
        public static bool IsCorrectExtension( string fileName, bool isExtension, bool allowHeic )
        {
            if ( string.IsNullOrEmpty( fileName ) )
            {
                return false;
            }

            string fileExtension = fileName;
            if ( !isExtension )
            {
                // Takes the lowercased text after the last dot, so "Scan.PDF" gives "pdf"; a name
                // with no dot is compared whole.
                fileExtension = fileName.ToLower().Split( '.' ).LastOrDefault();
            }

            // When isExtension is true the value is compared exactly as given, so it must already
            // be lowercase and have no dot.
            return allowHeic ? formats.Contains( fileExtension ) : noheicformats.Contains( fileExtension ); 
        }

        public static string GetFileNameByFilePath( string filePath )
        {
            // Returns the text after the last '/', or the whole path when there is none.
            return filePath.Split( '/' ).LastOrDefault();
        }
    }
}
