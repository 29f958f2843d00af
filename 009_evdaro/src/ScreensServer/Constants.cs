namespace ScreensServer
{
	/// <summary>
	/// Fixed names and filters that the main window uses.
	/// </summary>
	internal static class Constants
	{
		/// <summary>
		/// The name the update service knows the product by.
		/// </summary>
		public const string UpdaterServicePrefix = "ScreensPro";

		public static class Schema
		{
			/// <summary>
			/// Folder under the documents path that holds the default working directories.
			/// </summary>
			public const string SourceCode = "SourceCode";
		}

		public static class FileFilters
		{
			public const string LayoutFile = "Layout (*.xaml)|*.xaml";
			public const string ScreenshotFile = "PNG (*.png)|*.png";
		}

		public static class FileExtension
		{
			public const string Png = ".png";
		}

		public static class Locale
		{
			/// <summary>
			/// Binding path prefix of a global in a layout (its data context's Globals).
			/// </summary>
			public const string KeyProperty = "Globals.";
		}
	}
}
