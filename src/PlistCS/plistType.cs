using System.Xml;

namespace PlistCS
{
	/// <summary>
	/// Format of a .plist-file used by Apple OSX and iOS
	/// </summary>
	public enum plistType
	{
		/// <summary>
		/// Automated detection of the file type
		/// </summary>
		Auto,
		/// <summary>
		/// Binary plist files
		/// </summary>
		Binary,
		/// <summary>
		/// XML plist files
		/// </summary>
		Xml
	}
}
