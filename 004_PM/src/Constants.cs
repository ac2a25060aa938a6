/*
 * Defines configuration asset names, each also joined with the shared extension, and a platform
 * enumeration.
 */
namespace PM
{
	public class Constants
	{
		const string assetExtension = ".asset";

		public const string pluginsConfigName = "PluginsConfig";
		/// <summary>
		/// Built at compile time, so this yields "PluginsConfig.asset".
		/// </summary>
		public const string pluginsConfigNameWithExtension = pluginsConfigName + assetExtension;

		public const string scriptingDefinesName = "ScriptingDefines";
		public const string scriptingDefinesNameWithExtension = scriptingDefinesName + assetExtension;

		public const string editorConfigName = "EditorConfig";
		public const string editorConfigNameWithExtension = editorConfigName + assetExtension;
	}

	public enum Platform
	{
		/// <summary>
		/// Zero is the enum's default, so an unassigned Platform reads as Unknown.
		/// </summary>
		Unknown = 0,
		iOS = 1,
		tvOS = 2,
		Android = 3,
		Amazon = 4,
		Windows = 5,
		WebPlayer = 6,
	}
}
