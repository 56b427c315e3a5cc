namespace Welletec.Applications.Configurator;


/// <summary>
/// Локализованные ресурсы.
/// </summary>
public static class Resources
{
	#region Implementation

	private static System.Resources.ResourceManager? _ResourceManager;

	internal static global::System.Globalization.CultureInfo? Culture { get; set; } = null;

	public static System.Resources.ResourceManager ResourceManager =>
		(_ResourceManager ?? (_ResourceManager = new System.Resources.ResourceManager(typeof(Resources))));

	private static string GetString(string resourceKey, string? defaultValue = null)
	{
		return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue!;
	}

	#endregion
}
