namespace Telvidor
{
	/// <summary>
	/// Holds nothing. Several scripts import Telvidor for Component.TryGetComponent, which the
	/// engine now provides itself, and a using directive only compiles for a namespace that
	/// contains a type; an empty class is the least that keeps those directives valid without a
	/// second, never-chosen TryGetComponent beside the engine's.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
