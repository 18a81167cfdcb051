/*
 * Holds shared presentation constants: one string constant, four column name strings, and arrays
 * of file extensions grouped by kind of document (image, text, HTML, archive, mail, PDF and
 * several office formats).
 */
namespace Mitator.OutlookClient.Presentation.Constants
{
	public static class PresentationConstants
	{
		public const string FileBack = "...";

		/// <summary>
		/// Column identifiers are plain strings, so anything looking a column up by these names
		/// must match spelling and case exactly.
		/// </summary>
		public const string ColumnIcon = "Icon";
		public const string ColumnType = "Type";
		public const string ColumnState = "State";
		public const string ColumnVersion = "Version";

		/// <summary>
		/// Extensions keep their leading dot and each casing is listed separately, so only the
		/// given spellings are present: ".jpeg" is here but ".JPEG" and ".Jpg" are not.
		/// </summary>
		public static readonly string[] ImageExtArr = new string[]
		{
			".jpg",
			".png",
			".JPG",
			".gif",
			".PNG",
			".GIF",
			".bmp",
			".BMP",
			".jpeg"
		};

		public static readonly string[] TextExtArr = new string[]
		{
			".txt",
			".TXT",
			".csv",
			".CSV",
			".ini",
			".INI"
		};

		public static readonly string[] HtmlExtArr = new string[]
		{
			".htm",
			".html",
			".HTML"
		};

		public static readonly string[] ZipExtArr = new string[]
		{
			".zip",
			".ZIP",
			".zipx"
		};

		/// <summary>
		/// Mail extensions are listed in lower case only.
		/// </summary>
		public static readonly string[] MailExtArr = new string[]
		{
			".msg",
			".eml"
		};

		public static readonly string[] PdfExtArr = new string[]
		{
			".pdf",
			".PDF"
		};

		public static readonly string[] PowerpointExtArr = new string[]
		{
			".ppt",
			".PPT",
			".pptx",
			".PPT",
			".pptx",
			".PPTX",
			".pptm"
		};

		public static readonly string[] ExcelExtArr = new string[]
		{
			".xls",
			".XLS",
			".xlt",
			".XLCM",
			".xlsx",
			".XLSX"
		};

		public static readonly string[] WordExtArr = new string[]
		{
			".doc",
			".DOC",
			".docx",
			".DOCX",
			".dotx"
		};

		public static readonly string[] ProjectExtArr = new string[]
		{
			".mpp",
			".MPP",
			".MPT",
			".mpt"
		};

		public static readonly string[] VisioExtArr = new string[]
		{
			".vsd",
			".VSD"
		};

		public static readonly string[] AccessExtArr = new string[]
		{
			".accdb"
		};
	}
}
